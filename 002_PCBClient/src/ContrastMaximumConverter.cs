/*
 * Multi-value binding converter that reads six bound values, three as booleans and three as
 * doubles, treating a null slot as false or 0. Every path returns the double from index 3, and the
 * other slots do not change the result. The values array must hold at least six entries, or
 * indexing throws.
 */
using System;
using System.Windows.Data;



namespace PCB_Client 
{
    public class ContrastMaximumConverter : IMultiValueConverter   
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            #region 数据绑定
            bool x = false;
            if (values[0] != null)
            {
                x = System.Convert.ToBoolean(values[0]);
            }
            bool y = false;
            if (values[1] != null)
            {
                y = System.Convert.ToBoolean(values[1]);
            }
            bool z = false;
            if (values[2] != null)
            {
                z = System.Convert.ToBoolean(values[2]);
            }
            double ValueMax = 0;
            if (values[3] != null)
            {
                ValueMax = System.Convert.ToDouble(values[3]);
            }
            double ContrastMaximumX = 0;
            if (values[4] != null)
            {
                ContrastMaximumX = System.Convert.ToDouble(values[4]);
            }
            double ContrastMaximumY = 0;
            if (values[5] != null)
            {
                ContrastMaximumY = System.Convert.ToDouble(values[5]);
            }
            #endregion
            #region 控制显示
            if (!x && !y)
            {
                if (z)
                    return ValueMax;

                return ValueMax;
            }

            return ValueMax;
            #endregion
        }

        /// <summary>
        /// One-way only: returns null, so edits on the target are never pushed back to the sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
