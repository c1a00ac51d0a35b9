/*
 * Moves infrared frames and temperature grids from producer calls onto two background tasks.
 * WriteIrInQueue and WriteTempInQueue copy unmanaged buffers into managed objects and place them
 * on short queues guarded by Monitor locks. IrThreadRun draws frames through a Direct3D image
 * source, falling back to a WriteableBitmap source. TempThreadRun computes whole-picture,
 * per-region and pointer temperatures and sends them through the MVVM Light messenger. Both loops
 * read the shared _cts field, so Start must run before anything is processed; Stop cancels, wakes
 * and joins both tasks.
 */
using GalaSoft.MvvmLight.Messaging;
using Renderer.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace PCB_Client
{
    /// <summary>
    /// 可见光数据
    /// </summary>
    class VisData
    {
        /// <summary>
        /// Y数据
        /// </summary>
        public byte[] Y_Data { get; set; }

        /// <summary>
        /// U数据
        /// </summary>
        public byte[] U_Data { get; set; }

        /// <summary>
        /// V数据
        /// </summary>
        public byte[] V_Data { get; set; }

        /// <summary>
        /// YUV数据
        /// </summary>
        public byte[] YUV_Data { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        public int Height { get; set; }
    }

    /// <summary>
    /// 红外头数据
    /// </summary>
    class IrData
    {
        /// <summary>
        /// Y数据
        /// </summary>
        public byte[] Y_Data { get; set; }

        /// <summary>
        /// U数据
        /// </summary>
        public byte[] U_Data { get; set; }

        /// <summary>
        /// V数据
        /// </summary>
        public byte[] V_Data { get; set; }

        /// <summary>
        /// YUV数据
        /// </summary>
        public byte[] YUV_Data { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        public int Height { get; set; }
    }

    /// <summary>
    /// One temperature grid, Width by Height samples stored row by row in T_Data, plus the
    /// displayed picture size used to map display coordinates onto the grid.
    /// </summary>
    class TempData
    {
        /// <summary>
        /// 温度数据
        /// </summary>
        public float[] T_Data { get; set; }
        /// <summary>
        /// 宽
        /// </summary>
        public uint Width { get; set; }
        /// <summary>
        /// 高
        /// </summary>
        public uint Height { get; set; }
        /// <summary>
        /// 图像宽
        /// </summary>
        public double ImgWidth { get; set; }
        /// <summary>
        /// 图像高
        /// </summary>
        public double ImgHeight { get; set; }
    }
    /// <summary>
    /// 处理几个线程并交换数据
    /// </summary>
    public class RealTimeThread
    {
        /// <summary>
        /// Both tasks are created unstarted in the constructor. Start runs them, or replaces them
        /// with new tasks after a Stop.
        /// </summary>
        Task _irTask;
        Task _tempTask;

        /// <summary>
        /// Replaced on every Start. The loops and writers read this field rather than the token a
        /// task was built with, so the latest source controls them.
        /// </summary>
        CancellationTokenSource _cts;

        /// <summary>
        /// Serialises the Cancel call in Stop with the cancellation checks in the loops and
        /// writers.
        /// </summary>
        object _cancelLock = new object();
        //红外图像绘制线程数据交换
        Queue<IrData> _irQueue = new Queue<IrData>();
        //测温线程数据交换
        Queue<TempData> _tempQueue = new Queue<TempData>();
        /// <summary>
        /// 区域信息
        /// </summary>
        List<RegionViewModel> _areaList = new List<RegionViewModel>();

        /// <summary>
        /// _irLock guards _irQueue and is the monitor the IR loop waits on; _tempLock does the same
        /// for _tempQueue; _regionLock guards _areaList.
        /// </summary>
        object _irLock = new object();
        object _tempLock = new object();
        object _regionLock = new object();

        /// <summary>
        /// Direct3D is the preferred render path; wbSource is used only while d3dSource is null.
        /// Both the IR loop and its posted UI callback can set d3dSource to null.
        /// </summary>
        Renderer.Core.D3DImageSource d3dSource = null;
        Renderer.Core.WriteableBitmapSource wbSource = null;
        /// <summary>
        /// Taken from the first frame after each start and not updated by later frames.
        /// </summary>
        int irFrameWidth;   //红外视频的宽
        int irFrameHeight; //红外视频的高
        bool isSetupSurface = false; //是否已初始化渲染单元

        /// <summary>
        /// Raised from the IR task once a render surface is ready, carrying the ImageSource that
        /// will show the frames.
        /// </summary>
        public delegate void IrImageCreationDelegate(System.Windows.Media.ImageSource img);
        //图像设置事件
        public event IrImageCreationDelegate IrImageCreationEvent;
        /// <summary>
        /// Raised from the IR task after each frame, once a surface exists.
        /// </summary>
        public delegate void IrImageSourceUpdatedDelegate();
        //图像更新事件
        public event IrImageSourceUpdatedDelegate IrImageSourceUpdatedEvent;


        /// <summary>
        /// -10 lies outside any picture, so no pointer temperature is sent until SetMeasurePoint
        /// supplies an in-range point.
        /// </summary>
        double measurePointX = -10; //测温点X坐标
        double measurePointY = -10; //测温点Y坐标

        //构造函数
        public RealTimeThread(List<RegionViewModel> areaList)
        {
            // The list is kept by reference, so regions the caller already holds are measured, and
            // the caller's list is what Add, Remove and ModifyArea change. The empty list from the
            // field initialiser is discarded.
            _areaList = areaList;
            _cts = new CancellationTokenSource();
         
            // Tasks are only created here; nothing runs until Start.
            _irTask = new Task(() => IrThreadRun(), _cts.Token);     
            _tempTask = new Task(() => TempThreadRun(), _cts.Token);

            // Either render source may fail to construct. The object stays usable as long as at
            // least one of them exists.
            try
            {
                d3dSource = new Renderer.Core.D3DImageSource();
            }
            catch (Exception)
            {
                d3dSource = null;
            }

            try
            {
                wbSource = new Renderer.Core.WriteableBitmapSource();
            }
            catch (Exception)
            {
                wbSource = null;
            }

            if (null == d3dSource && null == wbSource)
            {
                throw new InvalidOperationException("创建D3DImageSource和WriteableBitmapSource渲染源失败！");
            }
           
        }


        //数据出队列
        private IrData ReadFromIrQueue()
        {
            IrData data = null;
            lock (_irLock)
            {
                // When the queue is empty this waits once and then returns null, whether the wake
                // came from a new frame or from Stop. Callers loop and recheck cancellation.
                // Cancellation is checked again under this lock, because Stop's pulse may already
                // have been sent.
                if (_irQueue.Count != 0)
                {
                    // Frames are taken oldest first; the writer never keeps more than two queued.
                    data = _irQueue.Dequeue();
                }
                else if (!_cts.IsCancellationRequested)
                {
                    Monitor.Wait(_irLock); //释放控制对象锁，等待
                }
            }
            return data;
        }

        //温度数据出队列
        private TempData ReadFromTempQueue()
        {
            TempData data = null;
            lock (_tempLock)
            {
                // Same contract as ReadFromIrQueue: returns a queued grid, otherwise waits once
                // for a pulse and returns null so the loop rechecks cancellation.
                if (_tempQueue.Count != 0)
                {
                    data = _tempQueue.Dequeue();
                }
                else if (!_cts.IsCancellationRequested)
                {
                    Monitor.Wait(_tempLock); //释放控制对象锁，等待
                }
            }
            return data;
        }

        /// <summary>
        /// 红外温度数据
        /// </summary>
        /// <param name="afTemp">温度数据</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        /// <param name="ptX">点X坐标</param>
        /// <param name="ptY">点Y坐标</param>
        private void GetDeviceTemperature(float[] afTemp, uint width, uint height, double imgwidth, double imgheight, double ptX, double ptY)
        {
            // These are display units per grid sample on each axis. For example, a 160×120 grid
            // shown at 640×480 gives 4 and 4.
            double ratio = imgwidth / width;
            double ratioY = imgheight / height;

            // The seeds lie outside the expected range, so the first sample replaces both. An
            // empty grid would send -200 as the maximum and 200 as the minimum.
            float maxtemp = -200;
            float mintemp = 200;
            for (int i = 0; i < afTemp.Length; i++)
            {
                if (maxtemp < afTemp[i])
                {
                    maxtemp = afTemp[i];
                }

                if (mintemp > afTemp[i])
                {
                    mintemp = afTemp[i];
                }
            }
            //总温度
            Messenger.Default.Send(new IrTemperatureInfo() { Type = IrTempEnum.Total, Maxtemp = maxtemp, Mintemp = mintemp }, NotificationMsg.IrTemperatureEvent);
            // The lock is held across all regions so Add, Remove and ModifyArea cannot change the
            // list mid-loop. Results are written into the RegionViewModel objects themselves, and
            // one null message then tells listeners to read them.
            lock (_regionLock)
            {
                //区域温度
                foreach (var item in _areaList)
                {
                    GetAreaTemperature(item, afTemp, width, height, imgwidth, imgheight);
                }

                if (_areaList.Count > 0) Messenger.Default.Send<object>(null, NotificationMsg.AreaTemperatureEvent);
            }
            //鼠标处温度
            if (ptX >= 0 && ptX < imgwidth && ptY >= 0 && ptY < imgheight)
            {
                // Worked example: with ratios of 4 and 4 on a 160-wide grid, a pointer at (10, 9)
                // maps to row 2, column 2, giving index 2*160+2 = 322. The casts truncate toward
                // zero.
                uint index = (uint)(ptY / ratioY) * width + (uint)(ptX / ratio);
                // An index past the grid skips the pointer message for this grid only.
                if (index >= afTemp.Length)
                {
                    return;
                }
                double avg = afTemp[index];
                Messenger.Default.Send(new IrTemperatureInfo() { Type = IrTempEnum.Mouse, Avgtemp = avg }, NotificationMsg.MouseTemperatureEvent);
            }
        }

        /// <summary>
        /// 区域温度
        /// </summary>
        /// <param name="areaInfo">区域信息</param>
        /// <param name="afTemp">温度数据</param>
        /// <param name="width">红外头传回的温度数据宽度</param>
        /// <param name="height">红外头传回的温度数据高度</param>
        private void GetAreaTemperature(RegionViewModel areaInfo, float[] afTemp, uint width, uint height, double imgwidth, double imgheight)
        {
            //范围区域避免不必要的刷新
            List<Point> AreaPoints = new List<Point>();

            // A region with no points keeps its previous readings.
            if (areaInfo.Points.Count < 1)
            {
                return;
            }

            int regionType = areaInfo.Type;
            // Display units per grid sample, each axis with its own ratio.
            double ratio = imgwidth / width;
            double ratioY = imgheight / height;
            // Rect regions sample only their stored points, not the samples between them. Point
            // regions sample the point and up to four neighbours. Any other type samples nothing.
            switch (regionType)
            {
                case (int)RegionType.Rect: //矩形
                    areaInfo.Points.ForEach(pt =>
                    {
                        AreaPoints.Add(pt);
                    });
                    break;
                case (int)RegionType.Point: //点
                    // The neighbours are the next grid samples, one ratio away in display units,
                    // and are bounds-checked against the picture size.
                    if (areaInfo.Points[0].X - ratio >= 0)
                    {
                        // Example: a point at (2, 50) with ratio 4 would put its left neighbour at
                        // -2, so that neighbour is dropped and four samples remain.
                        AreaPoints.Add(new Point(areaInfo.Points[0].X - ratio, areaInfo.Points[0].Y));
                    }

                    if (areaInfo.Points[0].X + ratio < imgwidth)
                    {
                        AreaPoints.Add(new Point(areaInfo.Points[0].X + ratio, areaInfo.Points[0].Y));
                    }

                    if (areaInfo.Points[0].Y - ratioY >= 0)
                    {
                        AreaPoints.Add(new Point(areaInfo.Points[0].X, areaInfo.Points[0].Y - ratioY));
                    }

                    if (areaInfo.Points[0].Y + ratioY < imgheight)
                    {
                        AreaPoints.Add(new Point(areaInfo.Points[0].X, areaInfo.Points[0].Y + ratioY));
                    }

                    // The centre goes in last. Only strict comparisons update the max and min, so
                    // on equal readings an earlier neighbour keeps the position.
                    AreaPoints.Add(areaInfo.Points[0]);
                    break;
                default:
                    break;
            }

            // When nothing is sampled, max and min stay at -200 and 200, the average becomes 0/0,
            // which is NaN for float, and both positions are left unchanged.
            float maxTemp = -200;
            float minTemp = 200;
            float avgTemp = 0;

            int maxIndex = -1;
            int minIndex = -1;
            float[] temp = new float[AreaPoints.Count];
            for (int i = 0; i < AreaPoints.Count; ++i)
            {
                // The casts to ushort truncate toward zero before multiplying. Coordinates beyond
                // the picture are not checked here, and indexing afTemp then throws.
                uint index = (ushort)(AreaPoints[i].Y / ratioY) * width + (ushort)(AreaPoints[i].X / ratio);
                // Each point is read from a single grid sample; nothing is interpolated between
                // samples.
                temp[i] = afTemp[index];
                if (maxTemp < temp[i])
                {
                    maxTemp = temp[i];
                    maxIndex = i;
                }

                if (minTemp > temp[i])
                {
                    minTemp = temp[i];
                    minIndex = i;
                }
                avgTemp += temp[i];
            }

            avgTemp = avgTemp / temp.Length;

            areaInfo.MaxTemp = maxTemp;
            areaInfo.MinTemp = minTemp;
            areaInfo.AvgTemp = avgTemp;

            // maxIndex stays -1 only when nothing was sampled or no reading beat the seed; the
            // earlier MaxPos is then kept.
            if (maxIndex > -1 && maxIndex < AreaPoints.Count)
            {
                areaInfo.MaxPos = AreaPoints[maxIndex];
            }


            if (minIndex > -1 && minIndex < AreaPoints.Count)
            {
                areaInfo.MinPos = AreaPoints[minIndex];
            }

            AreaPoints.Clear();

        }

        //图像绘制线程函数
        void IrThreadRun()
        {
            // Each pass checks cancellation, takes at most one frame and renders it. A null from
            // the queue just starts the next pass.
            while (true)
            {
                lock (_cancelLock) //线程安全
                {
                    if (_cts.IsCancellationRequested)
                    {
                        // On cancel, the D3D source is disposed but the field is kept, and Start
                        // replaces it. wbSource is set to null so Start builds a new one. Clearing
                        // isSetupSurface makes the next run set up a surface again.
                        if (null != d3dSource)
                        {
                            d3dSource.Dispose();
                        }

                        if (null != wbSource)
                        {
                            wbSource.Dispose();
                            wbSource = null;
                        }

                        irFrameWidth = 0;
                        irFrameHeight = 0;
                        isSetupSurface = false;
                        break;
                    }
                }

                IrData data = ReadFromIrQueue();
                if (null != data)
                {
                    //第一次运行要调用初始化
                    if (!isSetupSurface) 
                    {

                        irFrameWidth = data.Width;
                        irFrameHeight = data.Height;
                        // Direct3D is tried first. If SetupSurface returns false the flag stays
                        // clear and the next frame retries; if it throws, the source is dropped
                        // and the next frame takes the bitmap branch.
                        if (null != d3dSource)
                        {
                            try
                            {
                                //SetupSurface里尽量不同使用UI线程的更新，否则可能会导致无法生成渲染源
                                if (d3dSource.SetupSurface(irFrameWidth, irFrameHeight, Renderer.Core.FrameFormat.RGB24))
                                {
                                    // The new ImageSource is announced both by message and by
                                    // event, from this background thread.
                                    Messenger.Default.Send<System.Windows.Media.ImageSource>(d3dSource.ImageSource, NotificationMsg.ImageSourceEvent);
                                    IrImageCreationEvent?.Invoke(d3dSource.ImageSource);

                                    isSetupSurface = true;
                                }
                            }
                            catch (System.Exception)
                            {
                                d3dSource.Dispose();
                                d3dSource = null;
                            }
                        }
                        else if (null != wbSource)
                        {
                            try
                            {
                                bool result = false;
                                // WriteableBitmap setup is marshalled to the UI thread and blocks
                                // this loop until it completes, or until Stop cancels it.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    result = wbSource.SetupSurface(irFrameWidth, irFrameHeight, Renderer.Core.FrameFormat.RGB24);
                                }), DispatcherPriority.Send, _cts.Token);
                                if (result)
                                {
                                    Messenger.Default.Send<System.Windows.Media.ImageSource>(wbSource.ImageSource, NotificationMsg.ImageSourceEvent);
                                    IrImageCreationEvent?.Invoke(wbSource.ImageSource);
                                    isSetupSurface = true;
                                }
                            }
                            catch (System.Exception)
                            {
                                // Once the bitmap setup has also failed, no render source is left,
                                // so later frames are read and discarded until the next Start.
                                wbSource.Dispose();
                                wbSource = null;
                            }
                        }
                    }

                    //数据渲染
                    // A local copy, because the posted check below can null d3dSource meanwhile.
                    Renderer.Core.D3DImageSource d3d = d3dSource;
                    try
                    {
                        if (null != d3d && isSetupSurface)
                        {
                            d3d.Render(data.Y_Data, data.U_Data, data.V_Data);
                        }
                    }
                    catch (System.Exception)
                    {
                        // A render failure drops Direct3D and clears the flag, so the next frame
                        // runs setup again and uses wbSource if one exists.
                        d3d.Dispose();
                        d3dSource = null;
                        isSetupSurface = false;
                    }
                    // Queued, not awaited. The check runs later on the UI thread and rereads the
                    // field, so it sees whichever source is current by then.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Renderer.Core.D3DImageSource d3dOnUi = d3dSource;
                            try
                            {
                                if (null != d3dOnUi && isSetupSurface)
                                {
                                    D3DImage image = d3dOnUi.ImageSource as D3DImage;
                                    // When the D3DImage's front buffer is unavailable, the source
                                    // is dropped so the next frame sets up again. If ImageSource
                                    // is not a D3DImage, image is null, and the resulting
                                    // exception takes the same path.
                                    if (!image.IsFrontBufferAvailable)
                                    {
                                        d3dOnUi.Dispose();
                                        d3dSource = null;
                                        isSetupSurface = false;
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                                d3dOnUi.Dispose();
                                d3dSource = null;
                                isSetupSurface = false;
                            }
                        }));
                    try
                    {
                        // Errors from the bitmap render are ignored, and the surface is kept for
                        // the next frame.
                        if (null != wbSource && isSetupSurface)
                        {
                            wbSource.Render(data.Y_Data, data.U_Data, data.V_Data);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    // Raised on this task's thread for each frame while a surface exists,
                    // including frames whose bitmap render threw.
                    if (isSetupSurface)
                    {
                        IrImageSourceUpdatedEvent?.Invoke();
                    }
                }
            }
        }

        //测温线程函数
        void TempThreadRun()
        {
            // Same cancel-check and wait pattern as the IR loop, with no render resources to
            // release on exit.
            while (true)
            {
                lock (_cancelLock) //线程安全
                {
                    if (_cts.IsCancellationRequested)
                    {
                        break;
                    }
                }

                TempData data = ReadFromTempQueue();
                if (null != data)
                {
                    // The pointer coordinates are read again for every grid, so SetMeasurePoint
                    // takes effect on the next one. All results are sent from this task's thread.
                    GetDeviceTemperature(data.T_Data, data.Width, data.Height, data.ImgWidth, data.ImgHeight, measurePointX, measurePointY);
                    //消息响应方式快使用该线程睡眠，放弃线程执行，以响应UI事件
                    Thread.Sleep(1);
                }
            }
        }

        public void Start()
        {
            // Each run needs a new source because a cancelled one stays cancelled, and the loops
            // read this field.
            _cts = new CancellationTokenSource();

            //TaskStatus状态参考http://msdn.microsoft.com/en-us/library/system.threading.tasks.taskstatus%28v=vs.110%29.aspx
            if (TaskStatus.Created == _irTask.Status)
            {
                // First run: the task and render sources made in the constructor are used as they
                // are.
                _irTask.Start();
            }
            else //BackGround线程重新创建
            {
                try
                {
                    // On a restart the D3D source is built on the UI thread, and Dispatcher.Invoke
                    // blocks until that is done.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        d3dSource = new Renderer.Core.D3DImageSource(); 
                    }));
                }
                catch (Exception)
                {
                    d3dSource = null;
                }

                try
                {
                    // The bitmap source the previous IR loop released is rebuilt, so it stays the
                    // fallback for D3D as after the constructor.
                    if (null == wbSource)
                    {
                        wbSource = new Renderer.Core.WriteableBitmapSource();
                    }
                }
                catch (Exception)
                {
                    wbSource = null;
                }

                // Same rule as in the constructor: a restart fails only when neither render source
                // could be built.
                if (null == d3dSource && null == wbSource)
                {
                    throw new InvalidOperationException("创建D3DImageSource和WriteableBitmapSource渲染源失败！");
                }

                // A finished Task cannot be started again, so a new one is made with the new
                // token.
                _irTask = new Task(() => IrThreadRun(), _cts.Token);
                _irTask.Start();
            }

            if (TaskStatus.Created == _tempTask.Status)
            {
                _tempTask.Start();
            }
            else //BackGround线程重新创建
            {
                // The temperature task is replaced on restart for the same reason; it holds no
                // render sources to rebuild.
                _tempTask = new Task(() => TempThreadRun(), _cts.Token);
                _tempTask.Start();
            }
        }

        /// <summary>
        /// 取消线程
        /// </summary>
        public void Stop()
        {
            // Cancelling under _cancelLock means a loop or writer never sees the flag change
            // partway through its own check.
            lock (_cancelLock)
            {
                _cts.Cancel();
            }

            // PulseAll under each queue lock wakes a loop waiting on an empty queue. A loop that
            // has not yet waited sees the cancel flag under the same lock and skips the wait.
            lock (_irLock)
            {
                Monitor.PulseAll(_irLock);
            }

            lock (_tempLock)
            {
                Monitor.PulseAll(_tempLock);
            }

            // Wait blocks the caller until both loops exit. The IR loop's setup Invoke on the UI
            // thread is cancelled above and its picture message is posted by the views, so a
            // caller on the UI thread does not wait on itself.
            _irTask.Wait();  //等待结束
            _tempTask.Wait();  //等待结束
        }

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="m_y">Y数据</param>
        /// <param name="m_u">U数据</param>
        /// <param name="m_v">V数据</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        public void WriteIrInQueue(nint m_y, nint m_u, nint m_v, int width, int height)
        {
             // Frames that arrive after Stop are dropped before any copying.
             lock(_cancelLock)
             {
                 if (_cts.IsCancellationRequested)
                 {
                     return;
                 }
             }
             IrData data = new IrData();
            data.Width = width;
            data.Height = height;

            // Buffers are sized as planar 4:2:0: one Y byte per pixel and a quarter as many bytes
            // each for U and V. For example, 640×480 gives 307200, 76800 and 76800 bytes, and the
            // native pointers must hold at least that much.
            data.Y_Data = new byte[width * height];
            data.U_Data = new byte[width * height / 4];
            data.V_Data = new byte[width * height / 4];
            // YUV_Data packs the planes one after another: Y, then the m_v plane, then the m_u
            // plane, 460800 bytes for 640×480.
            data.YUV_Data = new byte[(width * height) + 2 * (width * height / 4)];

            System.Runtime.InteropServices.Marshal.Copy(m_y, data.Y_Data, 0, data.Y_Data.Length);
            System.Runtime.InteropServices.Marshal.Copy(m_u, data.U_Data, 0, data.U_Data.Length);
            System.Runtime.InteropServices.Marshal.Copy(m_v, data.V_Data, 0, data.V_Data.Length);

            System.Runtime.InteropServices.Marshal.Copy(m_y, data.YUV_Data, 0, width * height);
            System.Runtime.InteropServices.Marshal.Copy(m_v, data.YUV_Data, width * height, width * height / 4);  //m_v在打开摄像头文件的时候写反了，现在显示不正常
            System.Runtime.InteropServices.Marshal.Copy(m_u, data.YUV_Data, width * height + width * height / 4, width * height / 4);

            // A reader can only be waiting when the queue is empty, so Pulse is sent only then.
            // When two frames already wait, the new one is discarded, not the oldest.
            lock (_irLock)
            {
                if (0 == _irQueue.Count)
                {
                    _irQueue.Enqueue(data);
                    Monitor.Pulse(_irLock); //唤醒等待的线程
                }
                else if (_irQueue.Count < 2) //不加if (_irQueue.Count < 2)会导致存储数据过多，显示数据有延时
                {
                    _irQueue.Enqueue(data);
                }
            }
        }

        /// <summary>
        /// 像素温度数据存储
        /// </summary>
        /// <param name="fTemperature">温度数据</param>
        /// <param name="uWidth">宽</param>
        /// <param name="uHeight">高</param>
        public void WriteTempInQueue(System.IntPtr fTemperature, uint uWidth, uint uHeight, double imgWidth, double imgHeight)
        {
            lock (_cancelLock)
            {
                if (_cts.IsCancellationRequested)
                {
                    return;
                }
            }
            /*
                定义队列的数据结构
             */
            TempData data = new TempData();
            data.Width = uWidth;
            data.Height = uHeight;
            data.ImgWidth = imgWidth;
            data.ImgHeight = imgHeight;
            // uWidth*uHeight is computed as uint, and the copy reads that many floats from
            // fTemperature.
            data.T_Data = new float[uWidth * uHeight];

            System.Runtime.InteropServices.Marshal.Copy(fTemperature, data.T_Data, 0, data.T_Data.Length);

            lock (_tempLock) //线程安全 排队锁定一个共享资源
            {
                // Same queue rule as for frames: pulse on empty, and keep at most two grids.
                if (0 == _tempQueue.Count)
                {
                    _tempQueue.Enqueue(data);
                    Monitor.Pulse(_tempLock); //唤醒等待的线程
                }
                else if (_tempQueue.Count < 2) //不加if (_irQueue.Count < 2)会导致存储数据过多，温度数据有延时
                {
                    _tempQueue.Enqueue(data);
                }
            }
        }

        /// <summary>
        /// 添加区域
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        public bool AddArea(RegionViewModel region)
        {
            if (region == null)
            {
                return false;
            }

            lock (_regionLock) //线程安全
            {
                // Identity is the Id, not the reference. A second region with the same Id is
                // refused, and false is returned.
                if (_areaList.Exists((RegionViewModel a) => { if (region.Id == a.Id) return true; return false; }))
                {
                    return false;
                }

                _areaList.Add(region);
            }
            return true;
        }

        /// <summary>
        /// 移除区域
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        public bool RemoveArea(RegionViewModel region)
        {
            if (region == null)
            {
                return false;
            }

            lock (_regionLock) //线程安全
            {
                // Only the first entry with a matching Id is removed.
                int nIndex = _areaList.FindIndex((RegionViewModel a) => { return a.Id == region.Id; });
                if (-1 != nIndex)
                {
                    _areaList.RemoveAt(nIndex); //移除
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 修改区域
        /// </summary>
        /// <param name="region">区域</param>
        /// <returns></returns>
        public bool ModifyArea(RegionViewModel region)
        {
            if (region == null)
            {
                return false;
            }

            lock (_regionLock) //线程安全
            {
                int nIndex = _areaList.FindIndex((RegionViewModel a) => { return a.Id == region.Id; });
                if (-1 != nIndex)
                {
                    // The new object takes the old one's index, which keeps the order in which
                    // regions are measured.
                    _areaList.RemoveAt(nIndex); //移除
                    _areaList.Insert(nIndex, region);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 设置计算点温度坐标点
        /// </summary>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        public void SetMeasurePoint(double x, double y)
        {
            // Written without a lock; the temperature task reads it on its next grid. Coordinates
            // are in displayed picture units, and anything outside 0..ImgWidth or 0..ImgHeight
            // turns the pointer reading off.
            measurePointX = x;
            measurePointY = y;
        }
    }
}
