/*
 * Holds the parameter set for one generated waveform: level, timing, phase and duty,
 * shape-specific values for pulse, exponential and gaussian forms, and the sampling window and
 * repeat count. Paired quantities are updated together by their setters: amplitude with
 * peak-to-peak, frequency with cycle time, and phase in degrees with phase in radians. Several
 * setters clamp or ignore out-of-range input instead of throwing.
 */
using System;


namespace DalnoRel.Service.Parser.ParserBasic
{
	public class BasicWaveForm
	{
		WaveformCommon.CannedWaveformType waveform;

		double frequency;
		double amplitude;
		double peak2Peak;
		double offset;
		double oneCycleTime;
		double delta;
		double phase;
		double duty;

		double oneStepTime;
		double oneStepAmplitude;

		double timeConstant;
		double gaussianCenter;
		double gaussianWidth;

		double samplingTime;
	    double startTime;
		double endTime;
	    double repeatCount = 1.0;

		System.Windows.Point lastPoint;
		System.Windows.Point startPoint;
		string equationString ;

		/// <summary>
		/// The defaults give frequency 1 with cycle time 1, amplitude 1 with peak-to-peak 2, zero
		/// phase and 50 percent duty, sampled every 0.01 from 0 to 1. The repeat count of 1 comes
		/// from the field initializer.
		/// </summary>
		public BasicWaveForm()
		{
			frequency = 1.0;
			amplitude = 1.0;
			peak2Peak = amplitude * 2.0;
			offset = 0.0;
			oneCycleTime = (1.0 / frequency);
			delta = 0;
			phase = 2 * Math.PI * delta / 360;
			duty = 50.0;

			//pulse
			oneStepTime = 0.1;
			oneStepAmplitude = 0.1;

			//exponential
			timeConstant = 0.5;

			//gaussian
			gaussianCenter = 1.0;
			gaussianWidth = 0.5;

			//Sampling
			samplingTime = 0.01;
			startTime = 0;
			endTime = 1.0;
		}

		public WaveformCommon.CannedWaveformType Waveform { get { return waveform; } set { waveform = value; } }
		public double Amplitude
		{
			get { return amplitude; }
			// Peak-to-peak is twice the amplitude, so 1.5 gives 3.0. Peak2Peak does the reverse by
			// halving.
			set { amplitude = value; peak2Peak = value * 2.0; }
		}
		public double Peak2Peak
		{
			get { return peak2Peak; }
			set { peak2Peak = value; amplitude = value * 0.5; }
		}

		public double Offset { get { return offset; } set { offset = value; } }

		public double Frequency
		{
			get { return frequency; }
			// A zero frequency is stored but leaves oneCycleTime at its previous value, which
			// avoids dividing by zero.
			set { frequency = value; if (Utilities.IsDoubleNotEqual(frequency, 0d)) { oneCycleTime = (1.0 / frequency); } }
		}

		public double OneCycleTime
		{
			get { return oneCycleTime; }
			// This mirrors Frequency, so 0.002 gives frequency 500. Zero leaves frequency
			// unchanged.
			set { oneCycleTime = value; if (Utilities.IsDoubleNotEqual(oneCycleTime, 0d)) { frequency = (1.0 / oneCycleTime); } }
		}

		public double Delta
		{
			get { return delta; }
			set
			{
				// Values outside -360..360 are ignored without error, so delta and phase both keep
				// their old values.
				if (value < -360.0 || value > 360.0)
				{
					return;
				}
				delta = value;
				// Converts degrees to radians, so 90 gives pi/2, about 1.5708.
				phase = 2 * Math.PI * delta / 360;
			}
		}
		public double Phase
		{
			get { return phase; }
			set
			{
				// There is no range check here, so the derived delta can go beyond ±360, which the
				// Delta setter would refuse.
				phase = value;
				delta = phase * 360 / (2 * Math.PI);
			}
		}

		public double Duty
		{
			get { return duty; }
			set
			{
				// Duty is clamped to 0..100, so 120 becomes 100 and -5 becomes 0.
				if (value < 0.0)
				{
					duty = 0;
					return;
				}
				if (value > 100.0)
				{
					duty = 100;
					return;
				}
				duty = value;
			}
		}


		public double OneStepTime
		{
			get { return oneStepTime; }
			set
			{
				// The clamp uses the current oneCycleTime, so set Frequency or OneCycleTime first.
				// With cycle time 1, a value of 2 becomes 1 and -0.5 becomes 0.
				if (value > oneCycleTime) { oneStepTime = oneCycleTime; return; }
				if (value < 0.0) { oneStepTime = 0.0; return; }
				oneStepTime = value;
			}
		}

		public double OneStepAmplitude { get { return oneStepAmplitude; } set { oneStepAmplitude = value; } }

		public double TimeConstant { get { return timeConstant; } set { timeConstant = value; } }

		public double GaussianCenter { get { return gaussianCenter; } set { gaussianCenter = value; } }
		public double GaussianWidth { get { return gaussianWidth; } set { gaussianWidth = value; } }

		public double SamplingTime { get { return samplingTime; } set { samplingTime = value; } }
		public double StartTime { get { return startTime; } set { startTime = value; } }
		public double EndTime { get { return endTime; } set { endTime = value; } }
        public double RepeatCount { get { return repeatCount; } set { repeatCount = value; } }

		public System.Windows.Point LastPoint { get { return lastPoint; } set { lastPoint = value; } }
		public System.Windows.Point StartPoint { get { return startPoint; } set { startPoint = value; } }

		public string EquationString { get { return equationString; } set { equationString = value; } }
	}
}
