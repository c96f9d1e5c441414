/*
 * Shared waveform definitions: a plain holder for start, end and sampling times, and enums for
 * canned waveform shapes, waveform source kinds and measurement categories.
 */
namespace DalnoRel.Service.Parser.ParserBasic
{
	public class TimeInformation
	{
		private double mStartTime;
		private double mEndTime;
		private double mSamplingTime;

		public double StartTime { get { return mStartTime; } set { mStartTime = value; } }
		public double EndTime { get { return mEndTime; } set { mEndTime = value; } }
		public double SamplingTime { get { return mSamplingTime; } set { mSamplingTime = value; } }
	}

	public class WaveformCommon
	{
		/// <summary>
		/// Explicit values pin each shape to a fixed integer, with None as 0 and Imported as 18.
		/// </summary>
		public enum CannedWaveformType
		{
			None = 0,
			Sine = 1,
			Triangle = 2,
			Square = 3,
			Exponential = 4,
			Gaussian = 5,
			RandomNoise = 6,
			StairStep = 7,
			Sinc = 8,
			Swept = 9,
			Ringing = 10,
			Pulse = 11,
			Step = 12,
			Trapezoid = 13,
			Ramp = 14,
			SawTooth = 15,
			DC = 16,
			Equation = 17,
			Imported = 18
		}

		public enum WaveformTypeEnum
		{
			Canned,
			Imported,
			Formula,
			N79xx,
			AgilentScope,
		}

	    /// <summary>
	    /// Only VOLTAGE is numbered explicitly. The rest count up from 0, so CURRENT is 1 and
	    /// UnKnown is 12.
	    /// </summary>
	    public enum eCategoryId
	    {
		    VOLTAGE = 0,
		    CURRENT,
		    POWER,
		    dBm,
		    Charge,
		    Energy,
		    Joule,
		    Resistance,
		    ALLV,
		    ALLI,
		    ALL_TRACES,
		    FORMULA,
		    UnKnown
	    }
    }
}
