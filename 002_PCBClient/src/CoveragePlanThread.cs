/*
 * Runs a worker thread that keeps a picture folder within a disk budget. About once a second it
 * checks an exit flag, and every ten minutes it measures the folder's size and its drive's
 * capacity in MB. When the folder uses more than capacity minus the reserved space, it finds the
 * oldest file creation time in the tree and deletes every file created on that calendar day. Start
 * reads the budget and folder from ConfigureFile.xml and launches the thread once, and Stop sets
 * the exit flag under cancelLock and joins. The setters change folder and budget under setLock
 * while the worker runs.
 */
using System;
using System.Linq;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Xml.Linq;

namespace PCB_Client
{
    public class CoveragePlanThread
    {
        /// <summary>
        /// Created in the constructor but only started by Start; it is a foreground thread, so the
        /// process keeps running until Stop lets it leave its loop.
        /// </summary>
        private Thread workerThread;
        /// <summary>
        /// Measures time since the last size check; it is restarted after each check, so checks
        /// happen about every ten minutes.
        /// </summary>
        private Stopwatch coverTimer = new Stopwatch();
        /// <summary>
        /// cancelLock guards isExitFlag; setLock guards dirPath and space for the setters and for
        /// the size reading in ThreadProc.
        /// </summary>
        private object cancelLock = new object();
        private object setLock = new object();
        private bool isExitFlag = false;
        private string dirPath = string.Empty;
        /// <summary>
        /// space is the reserved headroom in MB, compared against usedSpace; totalspace is the
        /// drive's total size in MB, refreshed on each check.
        /// </summary>
        private double space;
        private double totalspace;

        public CoveragePlanThread()
        {
            workerThread = new Thread(new ThreadStart(this.ThreadProc));
        }

        public string DirPath
        {
            get 
            {
                return dirPath;
            }
        }

        /// <summary>
        /// Returns the named drive's total size in GB, or -1 when no drive name matches or
        /// enumeration throws. The argument is a bare letter; ":\" is appended so "D" matches a
        /// DriveInfo.Name of "D:\". Example: 536870912000 bytes / 1024 / 1024 / 1024 = 500 GB.
        /// </summary>
        private double GetHardDiskSpace(string str_HardDiskName)//pragma 磁盘总空间
        {
            double totalSpace = -1;
            str_HardDiskName = str_HardDiskName + ":\\";
            try
            {
                DriveInfo[] drives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in drives)
                {
                    if (drive.Name == str_HardDiskName)
                    {
                        totalSpace = drive.TotalSize * 1.0 / (long)1024 / 1024 / 1024;
                        break;
                    }
                }
                return totalSpace;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Same lookup as GetHardDiskSpace but for free space, in GB, with -1 on no match or
        /// failure.
        /// </summary>
        private double GetHardDiskFreeSpace(string str_HardDiskName)//pragma 磁盘剩余空间
        {
            double freeSpace = -1;
            str_HardDiskName = str_HardDiskName + ":\\";
            try
            {
                DriveInfo[] drives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in drives)
                {
                    if (drive.Name == str_HardDiskName)
                    {
                        freeSpace = drive.TotalFreeSpace * 1.0 / (long)1024 / 1024 / 1024;
                        break;
                    }
                }
                return freeSpace;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Sums file sizes in bytes over the whole tree by recursion. A missing directory, or any
        /// exception while listing one, makes that directory count as 0, so an unreadable subfolder
        /// drops out of the total instead of aborting it.
        /// </summary>
        private long GetDirectoryLength(string dirPath)
        {
            if (!Directory.Exists(dirPath))
                return 0;
            long len = 0;

            try
            {

                DirectoryInfo di = new DirectoryInfo(dirPath);
                foreach (FileInfo fi in di.GetFiles())
                {
                    len += fi.Length;
                }
                DirectoryInfo[] dis = di.GetDirectories();
                if (dis.Length > 0)
                {
                    for (int i = 0; i < dis.Length; i++)
                    {
                        len += GetDirectoryLength(dis[i].FullName);
                    }
                }
                return len;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        //递归查找指定目录中最早的文件创建时间
        private DateTime findFileCreationTime(string strPath)
        {
            // Starts at DateTime.MaxValue so any file's time is smaller; MaxValue is also what
            // comes back for a missing, empty or unreadable tree, which ThreadProc treats as
            // nothing to delete.
            DateTime begin = DateTime.MaxValue;
            if (!Directory.Exists(strPath))
            {
                return begin;
            }
            try
            {
                DirectoryInfo folder = new DirectoryInfo(strPath);
                //遍历文件
                FileInfo[] files = folder.GetFiles();
                if (files.Length > 0)
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        if (DateTime.Compare(files[i].CreationTime, begin) < 0)
                            begin = files[i].CreationTime;
                    }
                }
                //遍历文件夹
                DirectoryInfo[] folders = folder.GetDirectories();
                if (folders.Length > 0)
                {
                    for (int i = 0; i < folders.Length; i++)
                    {
                        // Each subfolder's earliest time is compared like a file's, so the result
                        // is the minimum over the entire tree.
                        DateTime beginTemp = findFileCreationTime(folders[i].FullName);

                        if (DateTime.Compare(beginTemp, begin) < 0)
                            begin = beginTemp;
                    }
                }
                return begin;
            }
            catch (Exception e)
            {
                return DateTime.MaxValue;
            }
        }

        //递归删除
        private void deleteFiles(DateTime start, DateTime end, string strPath)
        {
            if (!Directory.Exists(strPath))
            {
                return;
            }
            try
            {
                DirectoryInfo folder = new DirectoryInfo(strPath);
                // Filters on the half-open range from start up to but not including end, so a file
                // created exactly at midnight of the next day is kept.
                var fs = from f in Directory.GetFiles(strPath)
                         select new { path = f, fi = new FileInfo(f) };
                        
                var fis = from fit in fs
                          where fit.fi.CreationTime >= start && fit.fi.CreationTime < end
                          select fit.fi;
                
                // fis is a deferred query: this Count() runs the filter, the log line runs it
                // again, and the foreach enumerates it once more.
                if (fis.Count() > 0)
                {
                    Console.WriteLine("Count = {0}", fis.Count());
                    foreach (var file in fis)
                    {
                        try { File.Delete(file.FullName); }
                        catch (Exception) { } // a locked file stays; the rest are still deleted
                    }
                }
                //遍历文件夹
                DirectoryInfo[] folders = folder.GetDirectories();
                // Recurses into every subfolder with the same range, so that day's files are
                // removed from the whole tree; the folders themselves are left in place.
                if (folders.Length > 0)
                {
                    for (int i = 0; i < folders.Length; i++)
                    {
                        deleteFiles(start, end, folders[i].FullName);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure listing this folder skips it and its subfolders without affecting
                // sibling folders handled by the caller.
                return;
            }
        }


        private void ThreadProc()
        {
            // The timer starts with the thread, so the first size check comes about ten minutes
            // after Start.
            coverTimer.Start();
            while (true)
            {
                // The flag is read under cancelLock so a write made by Stop is seen; Monitor.Enter
                // with lockTaken lets the finally block release only a lock actually held.
                bool cancelLockTaken = false;
                try
                {
                    //并发安全
                    Monitor.Enter(cancelLock, ref cancelLockTaken);
                    if (isExitFlag == true)//线程退出标志
                    {
                        coverTimer.Stop();
                        break;
                    }
                }
                finally
                {
                    if (cancelLockTaken)
                    {
                        Monitor.Exit(cancelLock);
                    }
                }
                // 600000 ms is ten minutes; between checks the loop only polls the exit flag and
                // sleeps one second, which bounds how long Stop waits while idle.
                if (coverTimer.Elapsed.TotalMilliseconds > 600000) //大于10min
                {
                    double usedSpace = 0;
                    bool setLockTaken = false;
                    //设置
                    try
                    {
                        Monitor.Enter(setLock, ref setLockTaken);
                        // Bytes to MB. Example: 5368709120 bytes / 1024 / 1024 = 5120 MB.
                        usedSpace = GetDirectoryLength(dirPath) / 1024.0 / 1024.0;//计算已使用过的大小
                        // The first character of dirPath is taken as the drive letter, and GB *
                        // 1024 gives MB to match usedSpace. Example: a 500 GB drive gives 512000
                        // MB, so with space 5000 cleanup starts once the folder exceeds 507000 MB.
                        totalspace = GetHardDiskSpace(dirPath.Substring(0, 1).ToUpper()) * 1024;
                    }
                    finally
                    {
                        if (setLockTaken)
                        {
                            Monitor.Exit(setLock);
                        }
                    }
                    if (usedSpace > totalspace - space)
                    {
                        DateTime begin = findFileCreationTime(dirPath);
                        // MaxValue means no file was found or the scan failed; the timer restarts,
                        // so the next attempt is ten minutes later.
                        if (begin == DateTime.MaxValue)
                        {
                            //删除未成功
                            coverTimer.Restart();
                            continue;
                        }
                        // Widens the oldest creation time to its whole local day. Example: a file
                        // created at 14:30 selects 00:00 of that day up to 00:00 of the next.
                        DateTime dayStart = new DateTime(begin.Year, begin.Month, begin.Day, 0, 0, 0);
                        DateTime dayEnd = new DateTime(begin.Year, begin.Month, begin.Day).AddDays(1);
                        // Only one day is removed per check; if the folder is still over budget,
                        // the next check ten minutes later removes the next oldest day.
                        deleteFiles(dayStart, dayEnd, dirPath);	//删除				
                    }
                    coverTimer.Restart();
                }
                Thread.Sleep(1000);
            }
        }

        #region  ~外部调用接口~

        /// <summary>
        /// Runs once: any thread past Unstarted makes this return at once, since a Thread cannot be
        /// started twice.
        /// </summary>
        public void Start()
        {
            if (workerThread.ThreadState != System.Threading.ThreadState.Unstarted)
                return;
            try
            {
                // Reads the first StorageSetting element's Size, the reserved MB, and its Path; a
                // missing file or element, or a non-numeric Size, throws into the catch below.
                string filepath = AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\ConfigureFile.xml";
                XDocument XmlFile = XDocument.Load(filepath);
                var elements =
                    from element in XmlFile.Descendants("StorageSetting")
                    select new { Size = element.Element("Size").Value, Path = element.Element("Path").Value };

                var first = elements.FirstOrDefault();
                space = Convert.ToDouble(first.Size);
                string path = first.Path;



                // With no configured path, the first non-C drive whose free MB exceeds space gets
                // a Pictures folder at its root. totalspace follows dirPath's drive in ThreadProc.
                if (string.IsNullOrEmpty(path))
                {
                    string[] drivelist = Directory.GetLogicalDrives();
                    foreach (string item in drivelist)
                    {
                        string drive = item.Substring(0, 1).ToUpper();
                        double size = GetHardDiskFreeSpace(drive) * 1024;
                        if (size > space && !drive.Equals("C"))
                        {
                            path = item + "Pictures";
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(path))
                        path = AppDomain.CurrentDomain.BaseDirectory + "Pictures";
                }
                // dirPath is set here without setLock because the worker thread has not been
                // started yet.
                if (dirPath != path)
                    dirPath = path;
            }
            catch (Exception e)
            {
                // On any configuration failure the budget falls back to 5000 MB and, if no folder
                // was chosen yet, the folder falls back to Pictures under the application
                // directory.
                space = 5000;
                if (string.IsNullOrEmpty(dirPath))
                    dirPath = AppDomain.CurrentDomain.BaseDirectory + "Pictures";
            }
            workerThread.Start();
        }

        /// <summary>
        /// Must follow Start, because Join on a thread that was never started throws
        /// ThreadStateException. Blocks until the worker's next flag check, up to about a second,
        /// or longer while a size scan or deletion is running.
        /// </summary>
        public void Stop()
        {
            //进入临界区
            bool lockTaken = false;
            try
            {
                Monitor.Enter(cancelLock, ref lockTaken);
                //修改退出标志
                this.isExitFlag = true;
                //唤醒所有等待cancelLock的线程
                Monitor.PulseAll(cancelLock);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(cancelLock);
                }
            }
            workerThread.Join();
        }

        /// <summary>
        /// Takes effect at the worker's next ten-minute check; the drive letter for the capacity
        /// reading is taken from this path's first character.
        /// </summary>
        public void SetDirectoryPath(string path)
        {
            //设置
            bool lockTaken = false;
            try
            {
                Monitor.Enter(setLock, ref lockTaken);
                dirPath = path;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(setLock);
                }
            }
        }

        /// <summary>
        /// Sets the reserved headroom in MB that the next check compares against.
        /// </summary>
        public void SetSpace(double size)
        {
            //设置
            bool lockTaken = false;
            try
            {
                Monitor.Enter(setLock, ref lockTaken);
                space = size;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(setLock);
                }
            }
        }

        #endregion
    }
}
