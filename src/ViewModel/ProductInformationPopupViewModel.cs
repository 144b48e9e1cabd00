/*
 * Holds the serial number, product number and BIOS name shown in a product information popup, plus
 * whether that popup is visible, as bindable properties on an MvvmLight ViewModelBase. Each setter
 * stores a new value and raises PropertyChanged only when the value differs from the stored one,
 * using the names kept in the nested BindingPropertyNames class.
 */
using GalaSoft.MvvmLight;

namespace Common.ViewModel
{
    public class ProductInformationPopupViewModel: ViewModelBase
    {
        /// <summary>
        /// The three text properties start as empty strings rather than null, so bound text shows
        /// blank; the visibility flag starts false.
        /// </summary>
        public ProductInformationPopupViewModel()
        {
            SerialNumber = string.Empty;
            ProductNumber = string.Empty;
            BiosName = string.Empty;
        }

        /// <summary>
        /// Names passed to RaisePropertyChanged; each must match its property name exactly, or
        /// bound views will not refresh.
        /// </summary>
        public class BindingPropertyNames
        {
            public static readonly string SerialNumber = "SerialNumber";
            public static readonly string ProductNumber = "ProductNumber";
            public static readonly string BiosName = "BiosName";
            public static readonly string IsPopupVisible = "IsPopupVisible";
        }

        private string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                // Strings compare by value here, so assigning equal text raises no notification.
                if (value != _serialNumber)
                {
                    _serialNumber = value;
                    RaisePropertyChanged(BindingPropertyNames.SerialNumber);
                }
            }
        }

        private string _productNumber;
        public string ProductNumber
        {
            get { return _productNumber; }
            set
            {
                if (value != _productNumber)
                {
                    _productNumber = value;
                    RaisePropertyChanged(BindingPropertyNames.ProductNumber);
                }
            }
        }

        private string _biosName;
        public string BiosName
        {
            get { return _biosName; }
            set
            {
                if (value != _biosName)
                {
                    _biosName = value;
                    RaisePropertyChanged(BindingPropertyNames.BiosName);
                }
            }
        }

        /// <summary>
        /// Backs IsPopupVisible; the field name differs from the property, but the notification
        /// uses the property name.
        /// </summary>
        private bool _isProductInformationPopupVisible;
        public bool IsPopupVisible
        {
            get { return _isProductInformationPopupVisible; }
            set
            {
                if (value != _isProductInformationPopupVisible)
                {
                    _isProductInformationPopupVisible = value;
                    RaisePropertyChanged(BindingPropertyNames.IsPopupVisible);
                }
            }
        }
    }
}
