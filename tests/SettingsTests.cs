/*
 * Tests how Settings saves to and loads from XML, and how it copies values. Saving writes each
 * value as a child element of a Settings root. Loading reads the elements that are present and
 * keeps defaults for the rest. A missing file leaves values untouched, while an unreadable one
 * brings up a form and resets everything to defaults. CopyParam is checked against every public
 * field.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

public class SettingsTests
{
    private static string TempPath()
    {
        // Only builds a random name and creates no file, so the missing-file test can pass it
        // straight to LoadXml.
        return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
    }

    [Fact]
    public void SaveAsXmlWritesFieldsAndOverwritesLongerFile()
    {
        string path = TempPath();
        // The file starts longer than the XML will be. If saving did not truncate it, trailing x
        // characters would follow the XML and XDocument.Load would throw.
        File.WriteAllText(path, new string('x', 100000));
        Settings s = new Settings();
        s.samplingNx = 1024;
        s.saveFileName = "out";

        Assert.True(s.SaveAsXml(path));

        XElement root = XDocument.Load(path).Root;
        Assert.Equal("Settings", root.Name.LocalName);
        Assert.Equal("1024", root.Element("samplingNx").Value);
        Assert.Equal("out", root.Element("saveFileName").Value);
        // imagingDist is never set above, so this checks that default values are written too.
        Assert.Equal("0.02", root.Element("imagingDist").Value);
        File.Delete(path);
    }

    [Fact]
    public void LoadXmlReadsFileAndKeepsDefaultsForAbsentElements()
    {
        string path = TempPath();
        File.WriteAllText(path, "<Settings><samplingNx>256</samplingNx><loadFilePath>in.wf</loadFilePath><selectZigSim>false</selectZigSim></Settings>");
        Settings s = new Settings();

        Assert.True(s.LoadXml(path));

        Assert.Equal(256, s.samplingNx);
        Assert.Equal("in.wf", s.loadFilePath);
        Assert.False(s.selectZigSim);
        // These elements are absent from the file, so they must still hold the constructor
        // defaults.
        Assert.Equal(8192, s.samplingNy);
        Assert.Equal(4e-3, s.pupilSize);
        File.Delete(path);
    }

    [Fact]
    public void LoadXmlOfMissingFileReturnsFalseAndKeepsValues()
    {
        Settings s = new Settings();
        s.samplingNx = 64;

        Assert.False(s.LoadXml(TempPath()));

        // Unlike a broken file, a missing one leaves earlier values in place.
        Assert.Equal(64, s.samplingNx);
    }

    [Theory]
    [InlineData("not xml")]
    [InlineData("<Other><samplingNx>64</samplingNx></Other>")]
    [InlineData("<Settings><samplingNx>many</samplingNx></Settings>")]
    [InlineData("<!DOCTYPE Settings [<!ENTITY n \"64\">]><Settings><samplingNx>&n;</samplingNx></Settings>")]
    public void LoadXmlOfBrokenFileShowsMessageAndResetsToDefaults(string content)
    {
        string path = TempPath();
        File.WriteAllText(path, content);
        Settings s = new Settings();
        s.samplingNx = 64;
        s.saveFolderPath = "out";
        string title = null;
        // LoadXml blocks on a modal form for broken input. This timer fires every 200 ms on that
        // form's message loop, records the first open form's title and closes it so LoadXml can
        // return.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 200;
        timer.Tick += (sender, e) =>
        {
            if (System.Windows.Forms.Application.OpenForms.Count > 0)
            {
                title = System.Windows.Forms.Application.OpenForms[0].Text;
                System.Windows.Forms.Application.OpenForms[0].Close();
            }
        };
        timer.Start();

        // A broken file still makes LoadXml return true.
        Assert.True(s.LoadXml(path));

        timer.Dispose();
        Assert.Equal("設定ファイル読込不可", title);
        // Both values set above come back as defaults rather than being kept.
        Assert.Equal(8192, s.samplingNx);
        Assert.Equal("", s.saveFolderPath);
        File.Delete(path);
    }

    [Fact]
    public void CopyParamCopiesEveryPublicField()
    {
        Settings source = new Settings();
        // Moves each field away from its default so any uncopied field shows up. Strings become
        // the field name, bools flip and ints gain 1. Any other field is treated as a double and
        // gains 1.5.
        foreach (FieldInfo field in typeof(Settings).GetFields())
        {
            if (field.FieldType == typeof(string)) field.SetValue(source, field.Name);
            else if (field.FieldType == typeof(bool)) field.SetValue(source, !(bool)field.GetValue(source));
            else if (field.FieldType == typeof(int)) field.SetValue(source, (int)field.GetValue(source) + 1);
            else field.SetValue(source, (double)field.GetValue(source) + 1.5);
        }
        Settings target = new Settings();

        target.CopyParam(source);

        foreach (FieldInfo field in typeof(Settings).GetFields())
        {
            Assert.Equal(field.GetValue(source), field.GetValue(target));
        }
    }
}
