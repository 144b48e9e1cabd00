/*
 * Picks a style resource dictionary from the machine's brand and merges it into a dictionary list
 * supplied by the caller. The constructor stores that list and the machine information;
 * ApplyBestTheme then builds one ResourceDictionary, points it at one of two packaged XAML style
 * files, and appends it.
 */
using System;
using System.Collections.Generic;
using Common.Model;
using Windows.UI.Xaml;

namespace Common.Services
{

    public sealed class ThemeManager : IThemeManager
    {
        #region Fields

        private readonly MachineInformation _machineInformation;
        private readonly IList<ResourceDictionary> _mergedDictionaries;
        #endregion //Fields

        #region Constructors

        public ThemeManager(IList<ResourceDictionary> mergedDictionaries, MachineInformation systemInformation)
        {
            _mergedDictionaries = mergedDictionaries;
            _machineInformation = systemInformation;
        }
        #endregion //Constructors

        public void ApplyBestTheme()
        {

            // With no machine information, nothing is added and the list stays as it was.
            if (_machineInformation != null)
            {
                ResourceDictionary resourceDictionary = new ResourceDictionary();
                Uri styleUri = null;
                switch (_machineInformation.Brand)
                {
                    // Think and any brand not listed below share the Think styles.
                    case MachineInformation.BrandType.Think:
                    default:
                        styleUri = new Uri("ms-appx:///Common/View/Styles/Think.xaml", UriKind.Absolute);
                        resourceDictionary.Source = styleUri;
                        break;

                    case MachineInformation.BrandType.Idea:
                        styleUri = new Uri("ms-appx:///Common/View/Styles/Idea.xaml", UriKind.Absolute);
                        resourceDictionary.Source = styleUri;
                        break;
                }

                // Each call appends another dictionary, so calling twice adds two entries.
                _mergedDictionaries.Add(resourceDictionary);
            }
        }
    }
}
