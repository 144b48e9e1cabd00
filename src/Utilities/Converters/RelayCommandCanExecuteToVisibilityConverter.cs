/*
 * Maps a RelayCommand's CanExecute result to a Visibility, so a bound element is shown only while
 * its command can run. The result is one-way.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Common.Utilities.Converters;
using GalaSoft.MvvmLight.Command;

namespace Common.Utilities.Converters
{
    class RelayCommandCanExecuteToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Collapsed is returned for null, for values that are not a RelayCommand, and when
            // CanExecute throws.
            Visibility returnVal = Visibility.Collapsed;
            try
            {
                RelayCommand rcValue = value as RelayCommand;

                if (rcValue != null)
                {
                    // CanExecute is asked with a null parameter.
                    returnVal = rcValue.CanExecute(null) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception)
            {
            }
            return returnVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            // Binding back is not supported; this always throws.
            throw new NotImplementedException();
        }
    }
}
