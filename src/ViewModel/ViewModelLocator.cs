using GalaSoft.MvvmLight.Ioc;

using CommonServiceLocator;

namespace Object_Desktop_Manager.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// <para>
    /// See http://www.mvvmlight.net
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        #region Constructors & Methods
        
        /// <summary>
        /// The provider must be set before Main is read, since Main resolves through it.
        /// </summary>
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
        }

        #endregion Constructors & Methods

        #region Properties

        /// <summary>
        /// SimpleIoc returns the same MainViewModel instance on every read.
        /// </summary>
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        #endregion Properties

        #region Methods

        public static void Cleanup()
        {
        }

        #endregion Methods
    }
}
