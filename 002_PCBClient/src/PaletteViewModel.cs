/*
 * Supplies a fixed list of three palette entries, each a display name paired with a bitmap path,
 * for a view to bind to.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.IO;

namespace PCB_Client
{
    /// <summary>
    /// 调色盘数据界面
    /// </summary>
    public class PaletteViewModel
    {
        ObservableCollection<PaletteMode> paletteColorsViewers;
        public PaletteViewModel()
        {
            paletteColorsViewers = new ObservableCollection<PaletteMode>();

            // Each path is built from the process's current directory, not the executable's
            // folder, so it follows whatever directory is current when the constructor runs.
            paletteColorsViewers.Add(new PaletteMode() { FullPath = Directory.GetCurrentDirectory() + "\\Image\\" + "0" + ".bmp", Name = "白热色" });
            paletteColorsViewers.Add(new PaletteMode() { FullPath = Directory.GetCurrentDirectory() + "\\Image\\" + "2" + ".bmp", Name = "铁红色" });
            paletteColorsViewers.Add(new PaletteMode() { FullPath = Directory.GetCurrentDirectory() + "\\Image\\" + "3" + ".bmp", Name = "彩虹色" });
        }

        public ObservableCollection<PaletteMode> PaletteColorsViewers
        {
            get { return paletteColorsViewers; }

            // Replacing the whole collection raises no notification, since this class does not
            // derive from ViewModelBase; bindings only see Add and Remove made inside the
            // collection.
            set { paletteColorsViewers = value; }
        }
    }
}
