/*
 * Groups enumerations for operating mode, data source, CCDF graph and chart type, histogram range,
 * horizontal reference position, and cursor scale and marker behaviour. They are nested inside one
 * class and referenced as, for example, GlobalEnum.Mode. The class itself has no fields or
 * methods.
 */
using System;

namespace DalnoRel.Service.Parser.ParserCore
{
    public class GlobalEnum
    {
        #region Mode Enum

        /// <summary>
        /// The members take default values from 0 in declaration order, so None is 0 and Histogram
        /// is 7. Inserting a member changes the numbers of the ones after it.
        /// </summary>
        public enum Mode
        {
            None,
            Scope,
            DataLogger,
            CCDF,
            WaveformGenerator,
            ScopeWaveformGenerator,
            DataLoggerCCDF,
            Histogram
        };

        public enum ModeSource
        {
            Active,
            File1,
            File2
        };

        #endregion Mode Enum

        #region CCDF

        public enum CCDFGraphTypeEnum
        {
            Log,
            Linear
        }

        public enum CCDFChartTypeEnum { CCDF, Histogram }

        public enum HistogramRangeEnum
        {
            Combined,
            High,
            Low,
        }

        #endregion

        #region Chart

        public enum HorizontalReferencePositionEnum
        {
            Left,
            Center,
            Right,
        }

        #endregion

        #region Cursor

        public enum ChartVerticalScaleChangeBehavior { ExpandAboutGround, ExpandAboutCenter };
        public enum ChartMarkersBehavior { FixedOnTime, FixedOnScreen};

        #endregion
    }
}
