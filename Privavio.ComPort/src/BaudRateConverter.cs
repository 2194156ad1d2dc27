/*
 * Converts baud rates between int and text for the designer, turning 0 into the word "Default" and
 * "Default" back into 0, and passing every other value to the Int32Converter base.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Privavio.ComPort
{
    internal class BaudRateConverter : System.ComponentModel.Int32Converter
	{		

		public override object ConvertFrom(ITypeDescriptorContext context,
		   CultureInfo culture, object value)
		{
			// Any other string, such as "9600", is parsed by the base converter.
			if (value is string && (string)value == "Default")
			{
				return 0;
			}

			return base.ConvertFrom(context, culture, value);
		}
		
        public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is int && (int)value == 0)
			{
				return "Default";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
