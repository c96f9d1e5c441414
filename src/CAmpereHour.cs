/*
 * Holds seven independent double values (an ampere-hour figure with its minimum and maximum, an
 * integrated value with its minimum and maximum, and an hour value), each behind a plain get/set
 * property with no computation, validation or change notification.
 */
using System.Windows.Controls;
using static DalnoRel.Service.Parser.ParserCore.TraceEnum;

namespace DalnoRel.Service.Parser
{
    //This class is using to store the calculated variable
    #region Calculated Section
    public class CAmpereHour
    {
        /// <summary>
        /// Leaves every backing field at its default, so a new instance reports 0.0 for all seven
        /// values, minimum and maximum included, until callers set them.
        /// </summary>
        public CAmpereHour()
        {
            
        }

        private double _AmpereHour;
        public double AmpereHour
        {
            get
            {
                return _AmpereHour;
            }
            set
            {
                _AmpereHour = value;
            }
        }

        /// <summary>
        /// Nothing here keeps AmpereHourMin at or below AmpereHour or AmpereHourMax; any ordering
        /// among the three is up to whoever assigns them.
        /// </summary>
        private double _AmpereHourMin;
        public double AmpereHourMin
        {
            get
            {
                return _AmpereHourMin;
            }
            set
            {
                _AmpereHourMin = value;
            }
        }

        private double _AmpereHourMax;
        public double AmpereHourMax
        {
            get
            {
                return _AmpereHourMax;
            }
            set
            {
                _AmpereHourMax = value;
            }
        }

        /// <summary>
        /// The integrated trio is stored apart from the ampere-hour trio, and no property derives
        /// one from the other.
        /// </summary>
        private double _IntegrateData;
        public double IntegrateData
        {
            get
            {
                return _IntegrateData;
            }
            set
            {
                _IntegrateData = value;
            }
        }

        private double _IntegrateDataMin;
        public double IntegrateDataMin
        {
            get
            {
                return _IntegrateDataMin;
            }
            set
            {
                _IntegrateDataMin = value;
            }
        }

        private double _IntegrateDataMax;
        public double IntegrateDataMax
        {
            get
            {
                return _IntegrateDataMax;
            }
            set
            {
                _IntegrateDataMax = value;
            }
        }

        private double _Hour;
        public double Hour
        {
            get
            {
                return _Hour;
            }
            set
            {
                _Hour = value;
            }
        }
    }
    #endregion
}
