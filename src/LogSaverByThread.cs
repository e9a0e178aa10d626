/*
 * Captures Unity log messages into an in-memory buffer and appends it to LogTemp/Log.txt under
 * persistentDataPath/Logs. The folder is packed into a password-protected zip in Logs when the
 * text passes 1 MiB, or when the on-screen button asks for a save. Awake subscribes to
 * Application.logMessageReceived and loads the button texture. Start lays out the button and
 * schedules SaveLogToTxt on a timer. A manual save runs SavetoZip on a thread-pool thread, which
 * is why the methods that touch builder, the text file and the zip lock on the instance. Zips are
 * trimmed to MaxLogFileCount before each new one is added. A successful upload response deletes
 * one zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Game.Core.GameData;
using Game.Core.Resource;
using LogFramework;
using LitJson;
using ICSharpCode.SharpZipLib.Zip;

public class LogSaverByThread : MonoSingleton<LogSaverByThread>
{
    /// <summary>
    /// DeletePreviousLog trims the Logs folder down to this count before each new zip is written,
    /// so one more can exist afterwards.
    /// </summary>
    private const int MaxLogFileCount = 20;
    private const string ZipFilePassword = "ZIP_PASSWORD_PLACEHOLDER";

    /// <summary>
    /// Set from outside; OnGUI draws the save button only while this is true.
    /// </summary>
    public bool CanShowButton;
    private Texture buttonTexture;
    /// <summary>
    /// Name of the latest zip, set by SaveLogToZip and read by SaveLog.
    /// </summary>
    private string fileName;
    //日志保存目录
    private string logTempFolder;
    private string zipedLogPath;
    private string logsFolder;

    /// <summary>
    /// Sequence number stamped on each captured entry; it is not reset when the buffer is flushed,
    /// so numbering continues across files.
    /// </summary>
    private int index;
    private GUIStyle style;
    private Rect rect;
    private GUIContent content;
    StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Static scratch list filled by RecursiveGetFile and reset by ZipFile before each archive.
    /// </summary>
    private static List<string> files = new List<string>();

    private void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        // DontDestroyOnLoad keeps this subscription alive across scene loads, so capture lasts for
        // the whole session.
        Application.logMessageReceived += LogCallback;

        //压缩到给定的文件夹
        logTempFolder = Application.persistentDataPath + "/Logs/LogTemp/";
        logsFolder = Application.persistentDataPath + "/Logs/";

        //按钮图片加载
        ResourcesManager.Instance.LoadAsset("Sprites/LogSaver/btn_savelog",
            (texture) =>
            {
                // Start copies this texture into content once, so a texture delivered after Start
                // does not reach the button.
                buttonTexture = texture;
            },
            false,
            true);
    }

    private void Start()
    {
        style = new GUIStyle();
        // Sizes scale from a 1280x720 reference: on a 1920x1080 screen the font is 39 and the
        // button is 300x120, placed 30 px from the right edge and 30 px from the bottom edge.
        style.fontSize = Screen.width * 26 / 1280;
        float btnWidth = Screen.width * 200 / 1280;
        float btnHeight = Screen.height * 80 / 720;
        float btnX = Screen.width - btnWidth - btnWidth / 10f;
        float btnY = Screen.height - btnHeight - btnHeight / 4f;
        rect = new Rect(new Vector2(btnX, btnY), new Vector2(btnWidth, btnHeight));
        content = new GUIContent();
        content.image = buttonTexture;

        // Flushes the buffer to disk 2 s after start and then every 4 s, on the main thread.
        InvokeRepeating("SaveLogToTxt", 2, 4);
    }

    public void Init()
    {
    }

    // Synchronized, as SavetoZip and SaveLogToTxt are: SaveLog's thread and the main thread take
    // turns on builder, the log file and the zip.
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void LogCallback(string condition, string stackTrace, LogType type)
    {
        builder.AppendLine(">>> [" + index++ + "]");
        builder.AppendLine("时间：" + DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
        builder.AppendLine("【" + type + "】:" + condition);
        builder.AppendLine("详细内容:");
        builder.AppendLine(stackTrace);
        //加一个空白行
        builder.AppendLine();
    }

    void OnApplicationQuit()
    {
    }

    public void SaveLog(bool showWarning = false)
    {
        LogController.Log(this, " ==>>准备保存日志");
        try
        {
            var zipDest = Application.persistentDataPath + "/Logs/" + fileName;

            // The zip work runs off the main thread so the frame is not held up. The lock on
            // SavetoZip makes it wait for any flush or log callback in progress.
            ThreadPool.QueueUserWorkItem(SavetoZip, zipDest);


        }
        catch (Exception e)
        {
            Debug.LogWarning("  SaveLog() 保存日志异常 " + e);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void SavetoZip(object param)
    {
        // Flushes pending text first, so the zip holds everything logged up to the click.
        SaveLogToTxt();
        // Past 1 MiB SaveLogToTxt has zipped and removed LogTemp already; zipping the missing
        // folder would only add an empty zip.
        if (Directory.Exists(logTempFolder))
        {
            SaveLogToZip();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void SaveLogToTxt()
    {
        // A zip in progress holds the lock, so this waits for it; were isZipLog still raised, the
        // flush would be skipped and builder keep its text for the next call.
        if (isZipLog)
        {
            Debug.LogWarning(" ==>>            ==========================正在压缩，请稍后");
            return;
        }
        // LogTemp is created again here after each zip has deleted it.
        if (!Directory.Exists(logTempFolder))
        {
            Directory.CreateDirectory(logTempFolder);
        }

        var name = "Log";
        var savedPath = logTempFolder + name + ".txt";

        FileStream stream;
        // Append keeps earlier flushes in Log.txt until it is zipped; Create starts a fresh file
        // after the folder was removed.
        if (File.Exists(savedPath))
        {
            stream = new FileStream(savedPath, FileMode.Append, FileAccess.Write);
        }
        else
        {
            stream = new FileStream(savedPath, FileMode.Create, FileAccess.Write);
        }
        try
        {
            var buff = Encoding.UTF8.GetBytes(builder.ToString());
            stream.Write(buff, 0, buff.Length);
            stream.Flush();
            //log.txt文件超过1M，进行压缩保存，并且清空log.txt内容
            if (stream.Length > 1024 * 1024)
            {
                Debug.LogWarning("  SaveLogToTxt() stream.Length = " + stream.Length + ",压缩保存日志");
                stream.Close();
                stream.Dispose();
                // This path returns early and skips the reset at the end, so it clears builder
                // itself before zipping.
                builder = new StringBuilder();
                SaveLogToZip();
                return;
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(" ==>>实时写日志遇到问题" + e);
            // On a write failure the buffered text is discarded rather than kept for a retry. The
            // close and reset then run once more below.
            stream.Close();
            stream.Dispose();
            builder = new StringBuilder();
        }
        stream.Close();
        stream.Dispose();
        builder = new StringBuilder();
    }

    bool isZipLog;
    void SaveLogToZip()
    {
        // While isZipLog is raised, SaveLogToTxt skips its flush. The catch swallows any
        // exception, so the flag is always lowered again.
        isZipLog = true;
        try
        {
            // The name goes down to the millisecond, so two saves in the same second each keep
            // their own zip.
            fileName = "Log_" + GameDataManager.Instance.UserId + "_" + DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd_HH_mm_ss_fff") + "_.zip";
            zipedLogPath = Application.persistentDataPath + "/Logs/" + fileName;
            //删除上一份日志
            DeletePreviousLog();
            //日志文件夹日志文件
            ZipFile(logTempFolder, zipedLogPath, string.Empty);
            // Removing LogTemp after the zip is written makes the next flush start a new Log.txt,
            // so each zip holds only text since the previous one. If zipping throws, the folder
            // survives and its text goes into the next zip.
            DeleteLogText();
        }
        catch (Exception e)
        {
            Debug.LogWarning("[LogSaverThread] ==>>压缩失败" + e);
        }
        isZipLog = false;
    }

    private void DeletePreviousLog()
    {
        string[] fileArr = Directory.GetFiles(logsFolder, "*.zip", SearchOption.TopDirectoryOnly);
        if (fileArr.Length <= MaxLogFileCount)
        {
            LogController.Log(this,
                "  当前日志数量:" + fileArr.Length + "，未超过最大值：" + MaxLogFileCount + ",不用删除之前的日志");
            return;
        }

        // Deletes the first entry of each fresh listing until only MaxLogFileCount remain; which
        // file that is depends on the order GetFiles returns.
        while (fileArr.Length > MaxLogFileCount)
        {
            LogController.Log(this, "  删除日志:" + fileArr[0]);
            File.Delete(fileArr[0]);
            fileArr = Directory.GetFiles(logsFolder, "*.zip", SearchOption.TopDirectoryOnly);
        }
    }

    private void DeleteLogText()
    {
        if (Directory.Exists(logTempFolder))
        {
            Directory.Delete(logTempFolder, true);
        }
    }

    void OnGUI()
    {
        if (CanShowButton
            && GUI.Button(new Rect(rect), content, style))
        {
            LogController.Log(this, "  保存日志 路径：" + logsFolder);
            SaveLog();
        }
    }

    void ZipFile(string strFile, string strZip, string inZipFileFolder)
    {
        files = new List<string>();
        // Paths are made to end in '/', which the relative entry names built in zip depend on.
        if (strFile[strFile.Length - 1] != Path.AltDirectorySeparatorChar)
        {
            strFile += Path.AltDirectorySeparatorChar;
        }
        // 路径不存在，创建压缩文件输出文件夹的目录
        var dir = strZip.Substring(0, strZip.LastIndexOf('/'));
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
            LogController.Log(this, "  ZipFile() 创建压缩文件输出文件夹：" + dir);
        }

        var s = new ZipOutputStream(File.Create(strZip));
        // Level 6 is on SharpZipLib's 0 to 9 scale. Setting Password encrypts the entries added
        // after it.
        s.SetLevel(6);
        s.Password = ZipFilePassword;
        zip(strFile, s, strFile, inZipFileFolder);
        s.Finish();
        s.Close();
        LogController.Log(this, "  ZipFile() 压缩完毕：" + strZip);
    }

    void zip(string strFile, ZipOutputStream s, string staticFile, string inZipFileFolder)
    {
        if (strFile[strFile.Length - 1] != Path.AltDirectorySeparatorChar)
        {
            strFile += Path.AltDirectorySeparatorChar;
        }
        // Gathers every file under strFile, subfolders included, into the static list and skips
        // .meta files.
        RecursiveGetFile(strFile);
        string[] filenames = files.ToArray();
        foreach (string file in filenames)//打包结束  
        {
            if (Directory.Exists(file))
            {
                zip(file, s, staticFile, inZipFileFolder);
            }
            else
            {
                FileStream fs = File.OpenRead(file);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                // Entry names are relative to the zipped folder: with staticFile ending in
                // "LogTemp/", the last '/' is the trailing one, so ".../LogTemp/Log.txt" becomes
                // "Log.txt", prefixed by inZipFileFolder.
                string tempFile = inZipFileFolder + file.Substring(staticFile.LastIndexOf("/") + 1);
                ZipEntry entry = new ZipEntry(@tempFile);
                entry.DateTime = DateTime.Now;
                entry.Size = fs.Length;
                fs.Dispose();
                fs.Close();
                s.PutNextEntry(entry);
                s.Write(buffer, 0, buffer.Length);
            }
        }
    }

    static void RecursiveGetFile(string path)
    {
        if (!Directory.Exists(path))
        {
            return;
        }
        string[] files1 = Directory.GetFiles(path);
        string[] Diretfile = Directory.GetDirectories(path);
        foreach (string file in files1)
        {
            //如果是.meta文件就跳过不操作  
            string tempname = Path.GetExtension(file);
            if (tempname.Equals(".meta"))
            {
                continue;
            }
            // Backslashes become '/', so the '/'-based substring in zip also works on Windows
            // paths.
            files.Add(file.Replace('\\', '/'));
        }
        foreach (string str in Diretfile)
        {
            RecursiveGetFile(str);
        }
    }

    void UploadLog()
    {
        var dir = new DirectoryInfo(logsFolder);
        var fileArr = dir.GetFiles("*.zip", SearchOption.TopDirectoryOnly);
        if (fileArr.Length <= 0)
        {
            LogController.Log(this, "  UploadLog() 当前日志数量:" + fileArr.Length + ", 不需要上传日志");
            return;
        }
        try
        {        
        }
        catch (Exception e)
        {
            Debug.LogWarning("  UploadLog() 出错：" + e);
        }
    }

    void OnUploadFinish(string result)
    {
        JsonData jd = null;
        string code = string.Empty;
        try
        {
            jd = JsonMapper.ToObject(result);
            // Unparsable text or a missing errorCode lands in the catch, and the response is
            // ignored.
            code = jd["errorCode"].ToString();
        }
        catch (Exception e)
        {
            Debug.LogWarning("  OnUploadFinish() 获取数据异常：" + e);
            return;
        }

        if (code == "0")
        {
            LogController.Log(this, "  OnUploadFinish() 日志上传成功!");
            try
            {
                builder = new StringBuilder();

                var tmpdir = new DirectoryInfo(logsFolder);
                var tmpfileArr = tmpdir.GetFiles("*.zip", SearchOption.TopDirectoryOnly);
                if (tmpfileArr.Length > 0)
                {
                    // Deletes the last zip in the listing, then calls UploadLog for whatever zips
                    // remain.
                    var file = (tmpfileArr[tmpfileArr.Length - 1]);
                    if (File.Exists(file.FullName))
                    {
                        LogController.Log(this, "  OnUploadFinish() 文件已删除：" + file.FullName);
                        File.Delete(file.FullName);
                    }
                }

                UploadLog();
            }
            catch (Exception e)
            {
                Debug.LogWarning("  OnUploadFinish() 解析数据异常：" + e);
            }
        }
    }
}
