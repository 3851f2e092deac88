/*
 * Picks one of five resource dictionary URIs according to App.Skin and assigns it to the
 * dictionary's Source. Each URI setter stores its value and reruns the selection, so the
 * dictionary can switch as more URIs are assigned in turn. A skin value that matches none of the
 * named cases falls back to the Windows light or dark preference.
 */
using System;
using System.Windows;

namespace Object_Desktop_Manager
{
    public class SkinResourceDictionary : ResourceDictionary
    {
        public SkinResourceDictionary()
        {
        }


        private Uri _LightSource;
        private Uri _DarkSource;
        private Uri _MidnightBlueSource;
        private Uri _OceanBreezeSource;
        private Uri _SunsetProSource;

        public Uri LightSource
        {
            get { return _LightSource; }
            set
            {
                _LightSource = value;
                UpdateSource();
            }
        }
        public Uri DarkSource
        {
            get { return _DarkSource; }
            set
            {
                _DarkSource = value;
                UpdateSource();
            }
        }
        public Uri MidnightBlueSource
        {
            get { return _MidnightBlueSource; }
            set
            {
                _MidnightBlueSource = value;
                UpdateSource();
            }
        }

        public Uri OceanBreezeSource
        {
            get { return _OceanBreezeSource; }
            set
            {
                _OceanBreezeSource = value;
                UpdateSource();
            }
        }

        public Uri SunsetProSource
        {
            get { return _SunsetProSource; }
            set
            {
                _SunsetProSource = value;
                UpdateSource();
            }
        }

        /// <summary>
        /// Public so it can be run again after App.Skin changes. The starting value of LightSource
        /// is replaced in every branch of the switch.
        /// </summary>
        public void UpdateSource()
        {
            Uri ressourceDict = LightSource;

            switch (App.Skin)
            {
                case Skin.Dark:
                    ressourceDict = DarkSource;
                    break;
                case Skin.Light:
                    ressourceDict = LightSource;
                    break;
                case Skin.MidnightBlue:
                    ressourceDict = MidnightBlueSource;
                    break;
                case Skin.OceanBreeze:
                    ressourceDict = OceanBreezeSource;
                    break;
                case Skin.SunsetPro:
                    ressourceDict = SunsetProSource;
                    break;
                // Any Skin value not listed above uses the Windows app theme: light gives
                // LightSource and dark gives DarkSource.
                default:
                    if (Options.WindowsUseLightTheme)
                    {
                        ressourceDict = LightSource;
                    }
                    else
                    {
                        ressourceDict = DarkSource;
                    }

                    break;
            }
            // The null check skips assignment while the chosen URI is still unset, for example
            // when LightSource is assigned first under the Dark skin. The equality check avoids
            // reloading the same dictionary when later setters run.
            if (ressourceDict != null && Source != ressourceDict) this.Source = ressourceDict;
        }
    }
}
