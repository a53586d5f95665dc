/*
 * Downloads one update file into the application's startup folder, shows its progress and speed,
 * and then either runs it (an exe) or unpacks it (a zip) and copies the unpacked files into the
 * target project folder. The URL constructor clears leftovers and calls LoadDown, whose web client
 * events write the shared progress and byte fields that timer1 reads once a second to refresh the
 * labels and bar. A successful download raises UpdateFinish, which is wired to AppUpdateFinish.
 * For a zip, backgroundWorker1 extracts into an autoupload folder and reports into the same
 * progress field, and its completion handler copies the files and starts the program.
 */
using Hmi.BaseTool;
using Ionic.Zip;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace UpadateSoft
{
    public partial class UpdateFrm : Form
    {
        /// <summary>
        /// 下载完成
        /// </summary>
        public event UpdateState UpdateFinish;
        /// <summary>
        /// Signature of the UpdateFinish event; it takes no arguments, so handlers read the form's
        /// fields for the downloaded file.
        /// </summary>
        public delegate void UpdateState();

        /// <summary>
        /// Only builds the controls; no download starts and no handler is attached to UpdateFinish.
        /// </summary>
        public UpdateFrm()
        {
            InitializeComponent();
        }

        /// <summary>更新结果</summary>
        bool blResult = false;

        /// <summary>下载url</summary>
        public UpdateFrm(string url,string oriProjectPath)
        {
            // Controls must exist before the language helper walks the form to translate them.
            InitializeComponent();
            LanguageHelper.Ins.SetControlLaunguage(this);

            this.url = url;
            this.oriProjectPath = oriProjectPath;
            filePath = Application.StartupPath + "\\" + url.Substring(url.LastIndexOf("/") + 1);
            if (File.Exists(filePath))
            {
                try
                {
                    // A file left from an earlier run is removed so the new download and the later
                    // length check see only fresh data.
                    File.Delete(filePath);
                }
                catch (Exception)
                {
                    MessageBox.Show(LanguageHelper.Ins.GetValueFromText("文件被占用"));
                    // Exits the whole process at once, before the form is shown, if the old file
                    // cannot be deleted.
                    Environment.Exit(0);
                }
            }
            if (Directory.Exists(Application.StartupPath + "\\autoupload"))
            {
                try
                {
                    // Clears the extraction folder so files from an earlier package are not copied
                    // again by CopyDirectory.
                    Directory.Delete(Application.StartupPath + "\\autoupload",true);
                }
                catch (Exception)
                {
                    MessageBox.Show(LanguageHelper.Ins.GetValueFromText("文件被占用"));
                    Environment.Exit(0);
                }
            }
            // Attached before LoadDown so a completed download always reaches AppUpdateFinish.
            UpdateFinish += AppUpdateFinish;
            LoadDown();
        }

        #region 
        /// <summary>进度值</summary>
        int progress = 0;
        /// <summary>下载路径</summary>
        string url;
        /// <summary>
        /// Folder that receives the unpacked files and is the working directory of the started
        /// program.
        /// </summary>
        string oriProjectPath;
        /// <summary>文件保存路径</summary>
        string filePath;
        /// <summary>开始下载时间</summary>
        DateTime lastUpdate;
        /// <summary>上一秒下载的字节数</summary>
        long lastBytes;
        /// <summary>文件总字节数</summary>
        long totalBytesToReceive;
        /// <summary>已下载的字节数</summary>
        long bytesReceived;
        /// <summary>每毫秒下载文件对应的字节数</summary>
        double bytesPerMill;
        /// <summary>超时时间</summary>
        int timeout = 15;

        /// <summary>
        /// Kept as a field so the catch in LoadDown can dispose it after a failed start.
        /// </summary>
        NewWebClient wc;
        #endregion
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 加载文件
        /// </summary>
        public void LoadDown()
        {
            try
            {
                wc = new NewWebClient();
                wc.Proxy = null;
                // The value comes from the timeout field (15); how the client applies it is
                // defined in NewWebClient.
                wc.Timeout = timeout;
                wc.DownloadFileAsyncWithTimeout(new Uri(url), filePath);
                wc.DownloadProgressChanged   += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
                wc.DownloadFileCompleted     += new AsyncCompletedEventHandler(DownloadFileCompleted);
                // Starts the one second refresh of the percentage, speed and bar.
                timer1.Enabled = true;
            }
            catch (Exception)
            {
                // Only failures thrown while starting the download land here; errors during the
                // transfer arrive in DownloadFileCompleted.
                MessageBox.Show(LanguageHelper.Ins.GetValueFromText("网络连接失败"));
                if (wc!=null)
                {
                    wc.Dispose();
                }
            }
        }

        #region 下载
        /// <summary>
        /// 下载进度
        /// </summary>
        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // These three fields are the only link between the web client and the timer, which
            // reads them on its next tick.
            progress = e.ProgressPercentage;
            bytesReceived = e.BytesReceived;
            totalBytesToReceive = e.TotalBytesToReceive;
        }

        /// <summary>
        /// 下载完成
        /// </summary>
        private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            {
                (sender as WebClient).Dispose();

                // Stops the refresh so the final values are not overwritten while the result is
                // checked.
                if (this.timer1.Enabled)
                {
                    this.timer1.Enabled = false;
                }
                // All four must hold; a server that sends no length reports -1 as the total, so
                // the byte comparison fails and the update is treated as failed.
                if (e.Error == null &&!e.Cancelled && progress == 100 && bytesReceived == totalBytesToReceive)
                {
                    IsFinish();
                }
                else
                {
                    MessageBox.Show(LanguageHelper.Ins.GetValueFromText("网络出错或已取消下载"));
                    // Any error, cancellation or short download ends the application without
                    // running or unpacking anything.
                    Application.Exit();
                }
            }

        }
        #endregion

        private void IsFinish()
        {
            UpdateFinish?.Invoke();
        }
        /// <summary>
        /// 下载完成后检测文件
        /// </summary>
        private void AppUpdateFinish()
        {
            // The speed label has no meaning during extraction, which reuses the same timer.
            this.labSpeed.Visible = false;
            // The file on disk must match the byte count reported by the download, which catches a
            // truncated write.
            if (File.Exists(filePath) && new FileInfo(filePath).Length == totalBytesToReceive)
            {
                if (filePath.EndsWith("zip"))
                {
                    if (!this.backgroundWorker1.IsBusy)
                    {
                        this.labTip.Text = LanguageHelper.Ins.GetValueFromText("解压中请稍后");
                        // Reset so the bar and label restart from 0% for extraction instead of
                        // staying at 100%.
                        this.progress = 0;
                        // Timer1 was stopped by the download completion and is restarted here to
                        // show the worker's progress.
                        this.timer1.Enabled = true;
                        this.backgroundWorker1.RunWorkerAsync();
                    }
                    else
                    {
                        MessageBox.Show(LanguageHelper.Ins.GetValueFromText("请勿频繁操作"));
                        Application.Exit();
                    }
                }
                else if (filePath.EndsWith("exe"))
                {
                    // An installer is started from its own folder, and this application closes
                    // without waiting for it.
                    Process pro = new Process();
                    pro.StartInfo.FileName = filePath;
                    pro.StartInfo.WorkingDirectory = Path.GetDirectoryName(filePath);
                    pro.StartInfo.CreateNoWindow = true;
                    pro.Start();
                    Application.Exit();
                }
            }
            else
            {
                // An extension other than zip or exe passes the length check and does nothing
                // further here.
                MessageBox.Show(LanguageHelper.Ins.GetValueFromText("更新文件不存在或更新文件损坏"));
                Application.Exit();
            }
        }

        /// <summary>
        /// 进度定时器显示
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {

                // The first tick with data only records a baseline; speed stays 0 until the next
                // tick, and while nothing has arrived every tick repeats this.
                if (lastBytes == 0)
                {
                    lastUpdate = DateTime.Now;
                    lastBytes = bytesReceived;
                }
                else
                {
                    DateTime now = DateTime.Now;
                    //时间差
                    TimeSpan timeSpan = now - lastUpdate;
                    //字节差
                    long byteDif = this.bytesReceived - this.lastBytes;
                    // 每毫秒字节数
                    if (timeSpan.TotalMilliseconds!=0)
                    {
                        // Bytes per millisecond over the time since the last tick, e.g. 51200
                        // bytes in 1000 ms gives 51.2.
                        this.bytesPerMill = (byteDif / timeSpan.TotalMilliseconds);
                    }
                    else
                    {
                        // With no elapsed time the raw byte difference is used as the rate.
                        this.bytesPerMill = byteDif;
                    }
                    this.lastBytes = this.bytesReceived;
                    this.lastUpdate = now;
                }
                
                this.labPer.Text = this.progress.ToString() + "%";
                // Converts bytes per millisecond to kilobytes per second, e.g. 51.2 * 1000 / 1024
                // = 50 kb/s, rounded to three decimals.
                this.labSpeed.Text =( Math.Round(this.bytesPerMill * 1000/1024,3)).ToString()+ "kb/s";
                // Progress must stay within 0 to 100, the bar's default range, or setting Value
                // throws.
                this.pb.Value = this.progress;

                // Stops the refresh once 100% is shown, both for the download and for extraction.
                if (this.progress == 100)
                {
                   
                    this.timer1.Enabled = false;
                }
            
        }

        #region Zip
        /// <summary>
        /// 解压文件
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            //获取程序所在路径
            string strPath = Application.StartupPath + "\\autoupload";
            //判断压缩文件是否存在
            if (File.Exists(filePath))
            {
                //如果文件存放目录不存在则创建目录
                if (!Directory.Exists(strPath))
                {
                    // Creates the extraction target that the completion handler later copies from
                    // and deletes.
                    Directory.CreateDirectory(strPath);
                }

                FileStream sr = null;
                ZipFile zipFile = null;
                double extractedCount = 0;
                double entryCount = 0;
                try
                {
                    //读取压缩文件(zip文件)，准备解压缩
                    sr = File.OpenRead(filePath);
                    // The archive is read through a buffered wrapper of the open stream, so both
                    // are closed in the finally block.
                    zipFile = ZipFile.Read(new BufferedStream(sr));
                    entryCount = zipFile.Count;
                    //解压缩zip文件
                    for (int i = 0; i < zipFile.Count; i++)
                    {
                        ZipEntry ze = zipFile[i];
                        //判断文件是否为空
                        if (ze.FileName != string.Empty)
                        {
                            // Existing files in the target are replaced without prompting, and
                            // entry paths are kept relative to the target folder.
                            ze.Extract(strPath, ExtractExistingFileAction.OverwriteSilently);
                            extractedCount++;
                            // Percentage of all entries done, e.g. 3 of 8 gives 37.5, stored as 37
                            // after the integer cast; entries with an empty name are skipped and
                            // never counted.
                            double val = extractedCount / entryCount * 100;
                            val = Math.Round(val, 2);
                            this.backgroundWorker1.ReportProgress((int)val);
                        }
                    }
                    // Set only after every entry is extracted; any exception leaves it false and
                    // the completion handler reports failure.
                    blResult = true;
                }
                catch (Exception)
                {
                    blResult = false;
                }
                finally
                {
                    //如果文件对象不为空则关闭
                    if (sr != null)
                    {
                        // Closing both objects releases the archive file.
                        sr.Close();
                        sr = null;
                    }
                    //如果压缩文件对象不为空则关闭
                    if (zipFile != null)
                    {
                        zipFile.Dispose();
                        zipFile = null;
                    }
                    GC.Collect();
                    GC.Collect(1);
                }
            }
            else
            {
                blResult = false;
            }
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread and only stores the value; timer1 moves it to the bar and
            // label.
            progress = e.ProgressPercentage;
        }
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Stops the progress refresh before the result is acted on.
            this.timer1.Enabled = false;
            if (blResult)
            {
                try
                {
                    //启动文件
                    string strPath = Application.StartupPath + "\\autoupload";
                    if (!System.IO.Directory.Exists(strPath)||blResult ==false)
                    {
                        MessageBox.Show(LanguageHelper.Ins.GetValueFromText("更新文件缺失"));
                        Application.Exit();

                    }
                    this.labTip.Text = LanguageHelper.Ins.GetValueFromText("正在替换文件");
                    // Overwrites matching files in the project folder with the unpacked ones,
                    // creating missing folders.
                    CopyDirectory(strPath, oriProjectPath);
                    // The unpacked copy is removed after copying, so the next run starts with no
                    // extraction folder.
                    System.IO.Directory.Delete(strPath, true);

                    // Starts the updated program from the project folder, then this application
                    // exits.
                    Process pro = new Process();
                    pro.StartInfo.FileName = "Hmi.exe";
                    pro.StartInfo.WorkingDirectory = oriProjectPath;
                    pro.StartInfo.CreateNoWindow = true;
                    pro.Start();

                    Application.Exit();

                }
                catch (Exception)
                {
                    // Any failure while copying, deleting or starting the program, such as a
                    // locked file, is reported with the same message.
                    MessageBox.Show(LanguageHelper.Ins.GetValueFromText("文件被占用"));
                    Application.Exit();
                }
            }
            else
            {
                MessageBox.Show(LanguageHelper.Ins.GetValueFromText("解压失败"));
                Application.Exit();
            }
        }
        #endregion

        /// <summary>
        /// Recursively copies a folder tree, merging into an existing destination: files are
        /// overwritten, and folders are created only when missing.
        /// </summary>
        public void CopyDirectory(string sourcePath, string destinationPath)
        {
            DirectoryInfo info = new DirectoryInfo(sourcePath);
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            //将文件夹中的内容复制到指定的目录destinationPath中
            FileSystemInfo[] fileSystemInfos = info.GetFileSystemInfos();
            foreach (FileSystemInfo fileSystemInfo in fileSystemInfos)
            {
                string destName = Path.Combine(destinationPath, fileSystemInfo.Name);
                //如果是文件类型则直接复制
                if (fileSystemInfo is FileInfo)
                {
                    // True overwrites a file of the same name, so the new files replace the old
                    // ones.
                    File.Copy(fileSystemInfo.FullName, destName, true);
                }
                else//如果是文件夹类型则创建该文件的文件夹路径
                {
                    if (!Directory.Exists(destName))
                    {
                        // A subfolder is created first so the recursive call has a target, e.g.
                        // src\bin is copied into dest\bin.
                        Directory.CreateDirectory(destName);
                    }
                    //递归调用实现复制
                    CopyDirectory(fileSystemInfo.FullName, destName);
                }
            }
        }
    }
}
