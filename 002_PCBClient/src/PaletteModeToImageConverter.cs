/*
 * One-way converter from a palette mode number to a bitmap under the Image folder of the current
 * working directory, which is not necessarily the executable's folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;


namespace PCB_Client
{
    public class PaletteModeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value must not be null and must be integer text, or this throws.
            int mode = int.Parse(value.ToString());
            string ImagePath = Directory.GetCurrentDirectory() + "\\Image\\" + 2 +".bmp";
            // Mode 0 maps to 0.bmp, 1 to 2.bmp and 2 to 3.bmp; any other number keeps the 2.bmp
            // default.
            switch (mode)
            {
                case 0:
                    ImagePath = Directory.GetCurrentDirectory() + "\\Image\\" + 0+ ".bmp";
                    break;
                case 1:
                    ImagePath = Directory.GetCurrentDirectory() + "\\Image\\" + 2 + ".bmp";
                    break;
                case 2:
					ImagePath = Directory.GetCurrentDirectory() + "\\Image\\" + 3 + ".bmp";
                    break;
            }

            return new BitmapImage(new Uri(ImagePath, UriKind.RelativeOrAbsolute));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
