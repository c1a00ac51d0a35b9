/*
 * Registers MainViewModel with SimpleIoc once, in the static constructor, and hands it out through
 * Main; each lookup returns SimpleIoc's cached instance.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace PCB_Client
{
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
        }

        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public static void Cleanup()
        {
        }
    }
}
