using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// Wrappers over IrAnalysisSDK.dll. Each call returns 0 on success and a negative value on
    /// failure.
    /// </summary>
    public class IrAnalysisSDK
    {
        /*
        *	文件名    :  IrAnalysisSDK.cs
        *	功能      :  用于红外图像分析的动态连接库
        *	异常信息  :
        *	修改历史  :	 2006/11/21  版本 2.0
        **/

        /***************************************************
         *			功能描述：读取IR FlashFile
         *			返回值：«0 失败
         *			=0 成功
         *			参数说明：
         *			[1] acFile : 输入参数【文件路径】
         *			[2] phLFF : 输入参数【局部变量句柄】
        **************************************************/
        [DllImport("IrAnalysisSDK.dll")]
        public static extern Int32 IR_SDK_Read([MarshalAs(UnmanagedType.LPStr)]String acFile, ref IntPtr phLFF);



        /***************************************************
         *			功能描述：保存IR FlashFile
         *			返回值：«0 失败
         *			=0 成功
         *			参数说明：
         *			[1] phLFF : 输入参数【局部变量句柄】
         *			[2] acFile : 输入参数【文件路径】
        **************************************************/
        [DllImport("IrAnalysisSDK.dll")]
        public static extern Int32 IR_SDK_Write(IntPtr phLFF, [MarshalAs(UnmanagedType.LPStr)]String acFile);


        /***************************************************
         *			功能描述：关闭SDK，释放图片资源
         *			返回值：«0 失败
         *			=0 成功
         *			参数说明：
         *			[1] phLFF : 输入参数【局部变量句柄】
        **************************************************/
        [DllImport("IrAnalysisSDK.dll")]
        public static extern Int32 IR_SDK_Detory(ref IntPtr phLFF);


        /***************************************************
         *			功能描述：获取参数
         *			返回值：«0 失败
         *			=0 成功
         *			参数说明：
         *			[1] phLFF : 输入参数【局部变量句柄】
         *			[2] pstData : 输出参数【FLASH文件中保存的图片相关数据】
        **************************************************/

        [DllImport("IrAnalysisSDK.dll")]
        public static extern Int32 IR_SDK_DataOption(IntPtr phLFF, ref SDK_DATA pstData, Int32 isGetOrSet);

        /***************************************************
         *			功能描述：实现图片缩放后的融合，即画中画中参数测温的实现
         *			返回值：«0 失败
         *			=0 成功
         *			参数说明：
         *			[1] phLFF : 输入参数【局部变量句柄】
         *			[2] uiNum : 输入参数【测温点个数】
         *			[3] afTemp : 输出参数【测温数据】
        **************************************************/

        [DllImport("IrAnalysisSDK.dll")]
        public static extern Int32 IR_SDK_GetTemp(IntPtr phLFF, UInt32 uiNum, float[] afTemp);


        /***************************************************
         *			功能描述：实现图片缩放后的融合，即画中画
         *			返回值：«0 失败
         *			=0 成功
         *			参数说明：
         *			[1] phLFF : 输入参数【局部变量句柄】
         *			[2] pstFusion : 输入参数【缩放后图片信息】
        **************************************************/
        [DllImport("IrAnalysisSDK.dll")]
        public static extern Int32 IR_SDK_NewImage(IntPtr phLFF, ref SDK_EXT_IMG pstFusion);

    }
}
