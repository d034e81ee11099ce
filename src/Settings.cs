/// <summary>
/// Holds a flat set of public settings fields, fills them with defaults in the constructor, and
/// round-trips them through XmlSerializer. SaveAsXml writes this instance to a file. LoadXml
/// deserializes a separate instance and pulls its values into this one through CopyParam, so
/// callers keep the same object reference. If the file cannot be parsed, LoadXml shows a dialog and
/// resets every field to the constructor defaults.
/// </summary>
public class Settings
{
    //読み込み初期データ
    public string loadFilePath;
    //伝播計算
    public bool selectSimpleProp;
    public double propDistValue;
    public bool selectEnableExact;
    //イメージング
    public bool selectImagingSim;
    public int samplingNx, samplingNy;
    public double samplingPx, samplingPy;
    public double eyePosX, eyePosY, eyePosZ;
    public double lookupPosX, lookupPosY, lookupPosZ;
    public double imagingDist;
    public double pupilSize;
    //Seeral滞在距離
    public bool selectSeveralSim;
    public bool selectZigSim;
    public int zigSimNx, zigSimNy;
    public double zigSimDx, zigSimDy;
    //保存
    public string saveFolderPath;
    public string saveFileName;
    public bool selectSaveWf;
    public bool selectSaveBmp;       //ビットマップ画像の出力オプション
    public bool selectSaveSettingXml; //Settingファイルの出力のチェック

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor, and deserialization starts from
    /// these values, so any element missing from a loaded file keeps its default here.
    /// </summary>
    public Settings()
    {
        this.loadFilePath = "";
        this.selectSimpleProp = false;
        this.propDistValue = 0.0;
        this.selectEnableExact = false;
        this.selectImagingSim = true;
        // With 8192 samples at a 1e-6 pitch, each axis spans 8192 × 1e-6 = 8.192e-3 in the same
        // units as the pitch.
        this.samplingNx = 8192;
        this.samplingNy = 8192;
        this.samplingPx = 1e-6;
        this.samplingPy = 1e-6;
        this.eyePosX = 0.0;
        this.eyePosY = 0.0;
        this.eyePosZ = 0.0;
        this.lookupPosX = 0.0;
        this.lookupPosY = 0.0;
        this.lookupPosZ = 0.0;
        this.imagingDist = 20e-3;
        this.pupilSize = 4e-3;
        //Seeral滞在距離
        this.selectSeveralSim = false;
        this.selectZigSim = true;
        this.zigSimNx = 5;
        this.zigSimNy = 5;
        this.zigSimDx = 2e-3;
        this.zigSimDy = 2e-3;
        //保存
        this.saveFolderPath = "";
        this.saveFileName = "";
        this.selectSaveWf = false;
        this.selectSaveBmp = false;         //ビットマップ画像の出力オプション
        this.selectSaveSettingXml = false;   //Settingファイルの出力のチェック
    }

    /// <summary>
    /// FileMode.Create truncates any existing file. Errors from opening or serializing propagate to
    /// the caller, so the method returns true whenever it returns at all.
    /// </summary>
    public bool SaveAsXml(string filepath)
    {
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Settings));
        System.IO.FileStream f = new System.IO.FileStream(filepath, System.IO.FileMode.Create);
        try
        {
            serializer.Serialize(f, this);
        }
        finally
        {
            f.Close();
        }

        return true;
    }

    public bool LoadXml(string filepath)
    {
        System.IO.FileStream f = null;
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Settings));

        // Only FileNotFoundException is caught here, returning false with no field changed; other
        // open errors, such as a missing directory or denied access, propagate to the caller.
        try //読み込むファイルが無いとき
        {
            f = new System.IO.FileStream(filepath, System.IO.FileMode.Open);
        }
        catch (System.IO.FileNotFoundException)
        {
            return false;
        }

        try //設定ファイルを読み込めないとき
        {
            System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
            // Prohibiting DTDs and clearing the resolver keep the reader from processing document
            // type definitions or fetching external resources while parsing.
            readerSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            // XmlSerializer reports malformed or mismatched XML as InvalidOperationException,
            // which the catch below handles.
            this.CopyParam((Settings)serializer.Deserialize(System.Xml.XmlReader.Create(f, readerSettings)));
        }
        catch (System.InvalidOperationException)
        {
            f.Close();
            System.Windows.Forms.MessageBox.Show("設定ファイルを読み込めませんでした．初期設定のまま起動します", "設定ファイル読込不可", System.Windows.Forms.MessageBoxButtons.OK);

            // Falling back to defaults still returns true, so apart from the dialog the caller
            // sees the same result as a successful load.
            this.CopyParam(new Settings());

            return true;
        }

        f.Close();
        return true;
    }

    /// <summary>
    /// Copies field by field; a field added to the class but not listed here is neither loaded nor
    /// reset. A null argument throws on the first access.
    /// </summary>
    public void CopyParam(Settings st)
    {
        this.loadFilePath = st.loadFilePath;
        this.selectSimpleProp = st.selectSimpleProp;
        this.propDistValue = st.propDistValue;
        this.selectEnableExact = st.selectEnableExact;
        this.selectImagingSim = st.selectImagingSim;
        this.samplingNx = st.samplingNx;
        this.samplingNy = st.samplingNy;
        this.samplingPx = st.samplingPx;
        this.samplingPy = st.samplingPy;
        this.eyePosX = st.eyePosX;
        this.eyePosY = st.eyePosY;
        this.eyePosZ = st.eyePosZ;
        this.lookupPosX = st.lookupPosX;
        this.lookupPosY = st.lookupPosY;
        this.lookupPosZ = st.lookupPosZ;
        this.imagingDist = st.imagingDist;
        this.pupilSize = st.pupilSize;
        //滞在位置
        this.selectSeveralSim = st.selectSeveralSim;
        this.selectZigSim = st.selectZigSim;
        this.zigSimNx = st.zigSimNx;
        this.zigSimNy = st.zigSimNy;
        this.zigSimDx = st.zigSimDx;
        this.zigSimDy = st.zigSimDy;
        //保存関係
        this.saveFolderPath = st.saveFolderPath;
        this.saveFileName = st.saveFileName;
        this.selectSaveWf = st.selectSaveWf;
        this.selectSaveBmp = st.selectSaveBmp;
        this.selectSaveSettingXml = st.selectSaveSettingXml;
    }
}
