/*
 * Checks whether a newer build of this application is published and, if the user agrees, downloads
 * and launches its installer. Execution runs the steps in order: it probes a connectivity URI,
 * picks one of two API roots by UI culture, and reads the latest version as JSON into
 * LatestVersionSetup. It then compares that version with the running assembly's version and asks
 * the user before calling UpdateSetup. UpdateSetup starts an asynchronous zip download. Its
 * completion handler extracts the archive into a per-instance temporary folder and starts the
 * first .exe it finds. Flag_Setup is true from the start of the download until that handler or a
 * failure ends it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SequenceMaker.Properties;

namespace SequenceMaker
{
    /// <summary>
    /// Data contract for the server's latest-version reply; the DataMember names are the JSON keys,
    /// so a reply like {"version":"V1.05"} fills Version and leaves absent keys null.
    /// </summary>
    [DataContract]
    public class LatestVersionSetup
    {
        [DataMember(Name = "result")]
        public string Result { get; set; }
        [DataMember(Name = "version")]
        public string Version { get; set; }
        [DataMember(Name = "code")]
        public string Code { get; set; }
        [DataMember(Name = "reason")]
        public string Reason { get; set; }
    }

    /// <summary>
    /// Holds the per-run state shared by the check, the download and its event handlers, so one
    /// instance should drive one update at a time.
    /// </summary>
    internal class Update
    {
        private const string Model = "Sequence Maker";
        /// <summary>
        /// Null whenever the last version check failed or threw; Execution relies on this to tell a
        /// failed check apart from an up-to-date one.
        /// </summary>
        private LatestVersionSetup latest_ver_setup;
        /// <summary>
        /// Replaced by each network step; the version check and UpdateSetup dispose the previous
        /// client first, and the completion handler disposes the download client.
        /// </summary>
        private WebClient webclient;
        private Form_Progress progress;

        private const string PathGetItemLatestVersion = @"items/latest_version?model=";
        private const string PathGetItemPublicDownload = @"items/public/download?type=app&form=zip&model=";
        private const string FileDownloadZipLocal = "download.zip";
        private const string FolderExtract = "extract";
        private readonly string UriLatestSetupRoot = Properties.Settings.Default.UpdateUriLatestSetupRoot;
        private readonly string UriLatestSetupRootChinese = Properties.Settings.Default.UpdateUriLatestSetupRootChinese;
        private readonly string UriCheckInternet = Properties.Settings.Default.UpdateUriCheckInternet;

        private readonly string AppName = Resources.AppName;

        /// <summary>
        /// A fresh brace-wrapped GUID folder under the user temp path per instance, so separate
        /// instances never share download or extract paths.
        /// </summary>
        private readonly string FolderTemporary = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("B"));
        /// <summary>
        /// True only while an update download and install are in progress; every exit path of
        /// UpdateSetup and the completion handler resets it to false.
        /// </summary>
        public bool Flag_Setup;

        public Update()
        {
            Flag_Setup = false;
        }

        /// <summary>
        /// dispmsg only silences the informational and error boxes; the "update available"
        /// confirmation is always shown because it decides whether to download.
        /// </summary>
        public void Execution(bool dispmsg = true)
        {
            // Check internet connection
            if (!CheckInternetConnection())
            {
                if (dispmsg) _ = MessageBox.Show(Resources.MsgUpdateNotConnectedInternet, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Create temporally folder
            _ = Directory.CreateDirectory(FolderTemporary);

            // Check connection to the api and use it
            string uriLatest;
            // A zh-CN UI culture tries the Chinese root first; either way the other root is used
            // untested if the preferred one fails, and a failure there surfaces later as
            // latest_ver_setup being null.
            if (Thread.CurrentThread.CurrentUICulture.Name.Contains("zh-CN"))
            {
                if (CheckApiOk(UriLatestSetupRootChinese)) uriLatest = UriLatestSetupRootChinese;
                else uriLatest = UriLatestSetupRoot;
            }
            else
            {
                if (CheckApiOk(UriLatestSetupRoot)) uriLatest = UriLatestSetupRoot;
                else uriLatest = UriLatestSetupRootChinese;
            }

            // Check if the latest version
            if (!CheckLatestVersion(uriLatest))
            {
                // A check that failed says so instead of reporting the latest version.
                if (latest_ver_setup == null)
                {
                    if (dispmsg) _ = MessageBox.Show(Resources.MsgUpdateNotConnectedInternet, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (dispmsg) _ = MessageBox.Show(string.Format(Resources.MsgUpdateLatestVersion, GetVersionString(Assembly.GetExecutingAssembly().GetName().Version.ToString())), AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Check user confirmation to update setup
            if (MessageBox.Show(string.Format(Resources.MsgUpdateLatestVersionAvailable, GetVersionString(latest_ver_setup.Version)), AppName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.OK) return;

            // Update Setup
            UpdateSetup(uriLatest);
        }

        /// <summary>
        /// Returns true only when a GET to UriCheckInternet answers with status 200 within five
        /// seconds; any exception, including timeouts and DNS failures, yields false.
        /// </summary>
        private bool CheckInternetConnection()
        {
            var ret = false;

            try
            {
                // This sets the protocols for the whole process, so the WebClient calls that
                // follow also use TLS 1.2 or 1.3.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                var myReq = (HttpWebRequest)WebRequest.Create(UriCheckInternet);
                myReq.Method = "GET";
                // A null Proxy makes the request go direct, so a machine that can only reach the
                // internet through a proxy reports no connection.
                myReq.Proxy = null;
                myReq.Timeout = 5000;
                using (var myRes = (HttpWebResponse)myReq.GetResponse())
                {
                    // GetResponse throws a WebException for error statuses, so this branch only
                    // separates 200 from other success codes.
                    if (myRes.StatusCode == HttpStatusCode.OK) ret = true;
                    else ret = false;
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Treats any body returned by the latest-version endpoint as success; only an exception,
        /// such as a bad URI or an HTTP error, makes the root count as unavailable.
        /// </summary>
        private bool CheckApiOk(string uri)
        {
            try
            {
                var uriLatestExec = new Uri(string.Format("{0}{1}{2}", uri, PathGetItemLatestVersion, WebUtility.UrlEncode(Model)));
                // The client stays in the field undisposed; CheckLatestVersion disposes it before
                // creating its own.
                this.webclient = new WebClient();
                var ret = this.webclient.DownloadString(uriLatestExec);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the server version is newer than the running assembly; it returns
        /// false both when the app is current and on any failure, with latest_ver_setup left null
        /// only in the failure cases.
        /// </summary>
        private bool CheckLatestVersion(string uri)
        {
            var check_version_ok = false;

            try
            {
                var uriLatestExec = new Uri(string.Format("{0}{1}{2}", uri, PathGetItemLatestVersion, WebUtility.UrlEncode(Model)));
                this.webclient?.Dispose();
                this.webclient = new WebClient();

                // Get latest version setup from server
                var json_string = this.webclient.DownloadString(uriLatestExec);
                latest_ver_setup = null;

                latest_ver_setup = Json2Object<LatestVersionSetup>(json_string);
                latest_ver_setup.Version = ConvertBRILAVELVersion2AssemblyVersion(latest_ver_setup.Version);
                Console.WriteLine(latest_ver_setup.Version);
                if (latest_ver_setup == null) return false;
                if (string.IsNullOrEmpty(latest_ver_setup.Version)) return false;

                // Only an OLD result for the running assembly against the server version is
                // treated as "update available".
                if (Tools.CompareVersion(Assembly.GetExecutingAssembly().GetName().Version.ToString(), latest_ver_setup.Version) == Tools.COMP_VER.OLD)
                    check_version_ok = true;
                else check_version_ok = false;
            }
            catch (Exception)
            {
                // Clearing the result here is what makes Execution report a connection problem
                // instead of "already latest".
                latest_ver_setup = null;
                return false;
            }

            return check_version_ok;
        }

        ///<summary>
        ///Json To Object 
        ///</summary>
        private static T Json2Object<T>(string strJson)
        {
            // The serializer matches JSON keys to the DataMember names of T, not to the C#
            // property names.
            var serializer = new DataContractJsonSerializer(typeof(T));

            var ms = new MemoryStream(Encoding.UTF8.GetBytes(strJson));

            return (T)serializer.ReadObject(ms);
        }

        private string GetVersionString(string ver_str)
        {
            return string.Format("V{0}", GetVersion(ver_str));
        }

        private static string GetVersion(string str_assembly_version)
        {
            string ret = "0.00";

            if (string.IsNullOrEmpty(str_assembly_version)) return ret;

            var ver = str_assembly_version.Split('.').ToList();
            if (ver == null) return ret;

            var ve_cnt = ver.Count();
            int minor = 0;
            int build = 0;
            int revision = 0;
            switch (ve_cnt)
            {
                case 1:
                    ret = ver[0]; break;
                case 2:
                    Int32.TryParse(ver[1], out minor);
                    ret = ver[0] + "." + minor.ToString("00");
                    break;
                case 3:
                    Int32.TryParse(ver[1], out minor);
                    Int32.TryParse(ver[2], out build);
                    ret = ver[0] + "." + minor.ToString("00");
                    if (build != 0) ret += "." + build.ToString();
                    break;
                case 4:
                    Int32.TryParse(ver[1], out minor);
                    Int32.TryParse(ver[2], out build);
                    Int32.TryParse(ver[3], out revision);
                    ret = ver[0] + "." + minor.ToString("00");
                    if (build != 0)
                    {
                        ret += "." + build.ToString();
                        if (revision != 0) ret += "." + revision.ToString();
                    }
                    else
                    {
                        if (revision != 0) ret += ".0." + revision.ToString();
                    }
                    break;
                // More than four parts leaves the "0.00" fallback.
                default:
                    break;
            }

            return ret;
        }

        private string GetBrilavelVersionString(string ver_str)
        {
            return string.Format("V{0}", GetBrilavelVersion(ver_str));
        }

        private static string GetBrilavelVersion(string str_assembly_version)
        {
            string ret = "0.00";

            if (string.IsNullOrEmpty(str_assembly_version)) return ret;

            var ver = str_assembly_version.Split('.').ToList();
            if (ver == null) return ret;
            if (ver.Count() < 2) return ret;

            Int32.TryParse(ver[1], out int minor);
            ret = ver[0] + "." + minor.ToString("00");

            return ret;
        }

        /// <summary>
        /// Turns a string like "V1.05" into 105 by removing "V" and dots; a string that fails the
        /// pattern or the parse returns 0.
        /// </summary>
        private int GetVersionInteger(string _str_brilavel_ver)
        {
            int ret = 0;

            if (!Regex.IsMatch(_str_brilavel_ver, @"V\d{1}.\d{2}", RegexOptions.IgnoreCase)) return ret;

            _ = Int32.TryParse(_str_brilavel_ver.Replace("V", "").Replace(".", ""), out ret);

            return ret;
        }

        public static string ConvertBRILAVELVersion2AssemblyVersion(string version)
        {
            version = version.TrimStart('V');
            var split = version.Split('.');
            var mv = new string[4];
            for (var i = 0; i < 4; i++)
            {
                if (i < split.Length)
                {
                    mv[i] = split[i];
                }
                else
                {
                    mv[i] = "0";
                }
            }

            return mv[0] + "." + mv[1] + "." + mv[2] + "." + mv[3];
        }

        /// <summary>
        /// Only starts the download; extraction and launch happen later in
        /// setup_download_completed, so this method returns while the download is still running.
        /// </summary>
        private void UpdateSetup(string uri)
        {
            // Set before anything can fail so callers see the update as in progress at once; the
            // catch below resets it.
            Flag_Setup = true;

            try
            {
                var localPath = Path.Combine(FolderTemporary, FileDownloadZipLocal);

                progress = new Form_Progress();
                progress.Label = Resources.MsgUpdateDownloading;
                progress.Show();

                var uriLatestExec = new Uri(string.Format("{0}{1}{2}", uri, PathGetItemPublicDownload, WebUtility.UrlEncode(Model)));
                this.webclient?.Dispose();
                this.webclient = new WebClient();
                this.webclient.DownloadProgressChanged += setup_download_progress_changed;
                this.webclient.DownloadFileCompleted += setup_download_completed;
                // DownloadFileAsync returns immediately; progress and completion arrive through
                // the two handlers attached just above, which must be wired before this call.
                this.webclient.DownloadFileAsync(uriLatestExec, localPath);
            }
            catch (Exception)
            {
                // Only a failure while starting the download lands here; failures during the
                // transfer arrive in the completion handler as e.Error.
                Flag_Setup = false;
            }
        }

        /// <summary>
        /// Cancellation is polled on each progress event, so pressing cancel takes effect at the
        /// next progress report, and the completion handler then sees e.Cancelled.
        /// </summary>
        private void setup_download_progress_changed(object sender, DownloadProgressChangedEventArgs e)
        {
            if (this.progress != null)
            {
                this.progress.Value = e.ProgressPercentage;
                if (this.progress.Cancel) this.webclient.CancelAsync();
            }
        }

        /// <summary>
        /// Runs once per download; it checks cancellation before errors and extracts only after a
        /// clean download.
        /// </summary>
        private void setup_download_completed(object sender, AsyncCompletedEventArgs e)
        {
            // The client is finished after this event, so it is released before any message box
            // can block.
            this.webclient.Dispose();

            this.progress.Close();

            if (e.Cancelled)
            {
                _ = MessageBox.Show(Resources.MsgUpdateOperationCanceled, AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Flag_Setup = false;
                return;
            }

            if (e.Error != null)
            {
                _ = MessageBox.Show(Resources.MsgUpdateDownloadFailed, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Flag_Setup = false;
                return;
            }

            try
            {
                // Extract the zip file
                ZipFile.ExtractToDirectory(Path.Combine(FolderTemporary, FileDownloadZipLocal), Path.Combine(FolderTemporary, FolderExtract));
                // Only the zip is removed; the extracted files stay in the temporary folder for
                // the installer to run from.
                File.Delete(Path.Combine(FolderTemporary, FileDownloadZipLocal));
            }
            catch (Exception)
            {
                // A damaged archive, or an extract folder already there, fails as the download does.
                _ = MessageBox.Show(Resources.MsgUpdateDownloadFailed, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Flag_Setup = false;
                return;
            }

            // Search exe file in extract folder
            string exe_file = Directory.GetFiles(Path.Combine(FolderTemporary, FolderExtract), "*.exe").FirstOrDefault();
            // Only the top level of the extract folder is searched, and with several executables
            // the one returned first is used.
            if (exe_file != null)
            {
                try
                {
                    // The installer runs as a separate process, so Flag_Setup drops to false as
                    // soon as it starts, not when installation finishes.
                    Process.Start(exe_file);
                    Flag_Setup = false;
                }
                catch (Exception)
                {
                    Flag_Setup = false;
                }
            }
            else
            {
                Console.WriteLine("インストーラーのEXEファイルが見つからない");
                Flag_Setup = false;
            }
        }
    }
}
