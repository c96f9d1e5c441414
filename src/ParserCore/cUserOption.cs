/*
 * User settings for how numbers are written as text and which filter is used, shaped for
 * XmlSerializer. The root element is UserOption with no namespace, and each public property with a
 * getter and setter becomes an element. The defaults are space-separated fields, a comma decimal
 * separator, no thousands separator and the median filter, with filter sizes of 7 and 5.
 */
using System.Xml.Serialization;

namespace DalnoRel.Service.Parser.ParserCore
{
    /// <summary>
    /// IsNullable = false means a null instance is not written as an element marked xsi:nil.
    /// </summary>
    [XmlRoot("UserOption", Namespace = "", IsNullable = false)]
    public class cUserOption
    {
        public enum FieldSeparators
        {
            Comma,
            Space,
            Tab
        }

        public enum DecimalSeparators
        {
            Dot,
            Comma,
            MidDot
        }

        public enum ThousandsSeparators
        {
            None,
            Comma,
            Space
        }

        public enum FilterTypes
        {
            Median,
            LPF,
            MovingAverage
        }

        private FieldSeparators _eField;
        private DecimalSeparators _eDecimal;
        private ThousandsSeparators _eThousands;
        private FilterTypes _eFilter;
        /// <summary>
        /// Sizes are stored as given, with no range check, so 0 or a negative value is kept.
        /// </summary>
        private int _iMedianFilterSize = 7;
        private int _iMovingAverageFilterSize = 5;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. It runs before stored values are
        /// read, so these values remain for any setting missing from the XML.
        /// </summary>
        public cUserOption()
        {
            eField = FieldSeparators.Space;
            eDecimal = DecimalSeparators.Comma;
            eThousands = ThousandsSeparators.None;
            eFilter = FilterTypes.Median;
        }

        public FieldSeparators eField
        {
            get
            {
                return _eField;
            }
            set
            {
                _eField = value;
            }
        }

        public DecimalSeparators eDecimal
        {
            get
            {
                return _eDecimal;
            }
            set
            {
                _eDecimal = value;
            }
        }

        public ThousandsSeparators eThousands
        {
            get
            {
                return _eThousands;
            }
            set
            {
                _eThousands = value;
            }
        }

        public FilterTypes eFilter
        {
            get
            {
                return _eFilter;
            }

            set
            {
                _eFilter = value;
            }
        }

        public int iMedianFilterSize
        {
            get
            {
                return _iMedianFilterSize;
            }
            set
            {
                _iMedianFilterSize = value;
            }
        }

        public int iMovingAverageFilterSize
        {
            get { return _iMovingAverageFilterSize; }
            set { _iMovingAverageFilterSize = value; }
        }
    }
}
