/*
 * Picks a display label from the bound ElectronicType values, preferring SubType over Type and
 * falling back to an empty string; one-way only.
 */
using LorsaLix.Dtos;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BelnoVia.Resources
{
    public class ElectronicsTypeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Each element is cast to ElectronicType, so a null element or one of another type
                // throws and the catch returns an empty string; the first element with a non-empty
                // SubType or Type decides, an element with neither is skipped, and an empty array
                // gives an empty string.
                foreach (ElectronicType electronic in values)
                {
                    if (!String.IsNullOrEmpty(electronic.SubType))
                        return electronic.SubType;
                    else if (!String.IsNullOrEmpty(electronic.Type))
                        return electronic.Type;
                }
       
                return String.Empty;
            }
            catch
            {
                return String.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
