/*
 * Wraps an OSS bucket client to find, download and cache update files, and holds the static state
 * that Program and FrmUpdate share. The client is built lazily from the constructor's endpoint and
 * keys. ListFileNameNewerThan pages through keys under the channel folder that sort after the next
 * version number. DownloadFile fetches each key into a local cache unless a matching copy is
 * already there. AutoUpdate only shows the install dialog and turns its result into a boolean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aliyun.OSS;
using updater.Common;
using updater.Download;
using update.Download;

namespace updater.Updater {
    /// <summary>
    /// Core part of this updater base on Aliyun OSS
    /// </summary>
    internal class OSSUpdater {
        /// <summary>
        /// Aliyun OSS Documentation
        /// http://oss-cn-hangzhou.aliyuncs.com
        /// </summary>
        private readonly string _accessKeyId;
        private readonly string _accessKeySecret;
        private readonly string _endpoint;
        private readonly string _bucketName;

        /// <summary>
        /// Comma-split command-line argument filled in by Program.Main and read by FrmUpdate; null
        /// until then.
        /// </summary>
        public static string[] strlist;

        private OssClient _ossClient;

        private bool _isForceUpdate;
        /// <summary>
        /// Aliyun OSS client
        /// </summary>
        public OSSUpdater(string bucketName, string endpoint, string accessKeyId, string accessKeySecret) {
            // Empty strings are rejected the same way as null.
            if (string.IsNullOrEmpty(bucketName)) {
                throw new ArgumentNullException("bucketName");
            }
            if (string.IsNullOrEmpty(endpoint)) {
                throw new ArgumentNullException("endpoint");
            }
            if (string.IsNullOrEmpty(accessKeyId)) {
                throw new ArgumentNullException("accessKeyId");
            }
            if (string.IsNullOrEmpty(accessKeySecret)) {
                throw new ArgumentNullException("accessKeySecret");
            }
            _bucketName = bucketName;
            _endpoint = endpoint;
            _accessKeyId = accessKeyId;
            _accessKeySecret = accessKeySecret;
        }

        public OssClient OSSClient {
            // Created on first use and reused afterwards; the setter lets another client be
            // supplied.
            get {
                //阿里云服务链接初始化
                return _ossClient ?? (_ossClient = new OssClient(_endpoint, _accessKeyId, _accessKeySecret));
            }
            set {
                _ossClient = value;
            }
        }

        public bool IsForceUpdate {
            get {
                return _isForceUpdate;
            }
            set {
                _isForceUpdate = value;
            }
        }

        /// <summary>
        /// 自动更新
        /// </summary>
        /// <returns>更新结果</returns>
        public bool AutoUpdate() {
            FrmUpdate frm = new FrmUpdate();
            frm.TopMost = true;
            if (frm.ShowDialog() == DialogResult.OK)
            {
                return true;
            }
            return false;
        }

        public bool DownloadFile(string fileName) {
            try {
                string cachePath = GetCacheFullFileName(fileName);
                // When a cached file exists, the remote length is passed to
                // UpdateHelper.LocalFileHasExists and the download is skipped if that returns
                // true; GetFileContentLength gives 0 on error.
                if (File.Exists(cachePath)) {
                    long cachelen = GetFileContentLength(fileName);
                    if (UpdateHelper.LocalFileHasExists(cachePath, cachelen)) {
                        return true;
                    }
                }
                FileInfo fileinfo = new FileInfo(cachePath);
                if (fileinfo.Directory != null && !fileinfo.Directory.Exists) {
                    fileinfo.Directory.Create();
                }
                using (Stream stream = this.OSSClient.GetObject(_bucketName, fileName).Content) {
                    Byte[] buffer = new Byte[1048576];
                    // FileMode.Create truncates any earlier partial copy before writing.
                    using (FileStream fsw = File.Open(cachePath, FileMode.Create)) {
                        int iBytesRead = 0;
                        // Reads at most 1024 bytes per call until the stream returns 0 at its end.
                        while ((iBytesRead = stream.Read(buffer, 0, 1024)) != 0) {
                            fsw.Write(buffer, 0, iBytesRead);
                        }
                    }
                }
            } catch (System.Exception e) {
                // Any failure is logged and reported as false, possibly leaving a partial file in
                // the cache.
                Logger.WriteLog(e.StackTrace);
                return false;
            }
            return true;
        }

        private long GetFileContentLength(string fileName) {
            try {
                return this.OSSClient.GetObjectMetadata(_bucketName, fileName).ContentLength;
            } catch (System.Exception e) {
                Logger.WriteLog(e.StackTrace);
            }
            return 0;
        }

        private string GetCacheFullFileName(string fileName) {
            return Application.StartupPath + "\\ClientUpdateCache\\" + fileName;
        }

        /// <summary>
        /// Adds one to the last segment with a decimal carry into earlier ones; later segments wrap
        /// at 10 while the first grows freely, e.g. 1.2.9 gives 1.3.0 and 9.9.9 gives 10.0.0.
        /// Non-numeric input is logged and returned unchanged.
        /// </summary>
        private string GetNextVersionNo(string versionNo) {
            try {
                string[] sVersionNo = versionNo.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = sVersionNo.Length - 1; i >= 0; i--) {
                    int k = int.Parse(sVersionNo[i]) + 1;
                    sVersionNo[i] = (i == 0 ? k : k % 10).ToString();
                    if (k / 10 <= 0) {
                        break;
                    }
                }
                return sVersionNo.Aggregate((s, d) => s + "." + d);
            } catch (System.Exception e) {
                Logger.WriteLog(e.StackTrace);
                return versionNo;
            }
        }

        /// <summary>
        /// 获取比版本号大的文件
        /// </summary>
        /// <param name="versionNo"></param>
        /// <returns></returns>
        public List<string> ListFileNameNewerThan(string versionNo) {
            var fileNameList = new List<string>();
            try {
                string nextVersionNo = GetNextVersionNo(versionNo);
                // Listing starts after this key, so for channel release and version 1.2.9 only
                // keys sorting after release/1.3.0, such as release/1.3.0/x, are returned; order
                // is by string, not by number.
                string marker = string.Format("{0}/" + nextVersionNo, Program.VersionFile);
                ObjectListing objectListing = null;
                do {
                    ListObjectsRequest listObjectsRequest = new ListObjectsRequest(_bucketName) {
                        Marker = marker,
                        MaxKeys = 100,
                        //这下面是目录筛选
                        //限定此次返回Object的最大数,可理解为每页Object的显示的数量（不设定会有缺省值)
                        //使用Prefix按文件夹筛选顺便把文件夹下的子文件夹内容也搜索
                        Prefix = Program.VersionFile + "/"
                    };
                    objectListing = OSSClient.ListObjects(listObjectsRequest);
                    foreach (var os in objectListing.ObjectSummaries) {
                        // A key containing ForceUpdate only sets IsForceUpdate and is not returned
                        // as a file.
                        if (os.Key.Contains("ForceUpdate")) {
                            this.IsForceUpdate = true;
                        } else {
                            string[] path = os.Key.Split('/');
                            // When the updater executable is among the new files, any older
                            // renamed copy is deleted and the current one is renamed to the
                            // old-updater name, freeing the original name for the new file.
                            if (path[path.Length - 1].ToLower() == (Constant.UPDATER_FILE_NAME + ".exe").ToLower()) {
                                DeleteOldUpdateFile();
                                string newAddress = "./" + Constant.UPDATER_FILE_NAME + ".exe";
                                string oldAddress = "./" + Constant.OLD_UPDATER_FILE_NAME;
                                File.Move(newAddress, oldAddress);
                                
                            }
                            fileNameList.Add(os.Key);
                        }

                    }
                    // Each page of up to 100 keys continues from NextMarker until the listing is
                    // no longer truncated.
                    marker = objectListing.NextMarker;
                } while (objectListing.IsTruncated);
            } catch (System.Exception e) {
                // An error ends the listing early and the keys gathered so far are returned.
                Logger.WriteLog(e.StackTrace);
            }
            return fileNameList;
        }

        public static void DeleteOldUpdateFile() {
            // File.Delete does nothing when the file is absent, so this can run before every
            // rename.
            File.Delete("./" + Constant.OLD_UPDATER_FILE_NAME);
        }

        public static string NewVersionFile = "";
        public static void Writelog(string msg) {
            string logPath = AppDomain.CurrentDomain.BaseDirectory;
            if (!Directory.Exists(logPath)) {
                Directory.CreateDirectory(logPath);//如果该目录下没有文件，则手动创建一个。
            }
            // Appends one timestamped line to log.txt in the application base directory using the
            // system's default encoding.
            StreamWriter log = new StreamWriter(logPath + "\\log.txt", true, System.Text.Encoding.Default);
            log.Write(DateTime.Now.ToString() + ":" + msg);
            log.Write("\r\n");
            log.Flush();
            log.Close();
        }
    }
}
