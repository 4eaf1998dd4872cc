using System;
using System.Text;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging 
{
	/// <summary>
	/// Contains all the scheduling information pertaining to a fax. 
	/// </summary>
	/// <remarks>
	/// The FaxDeliverySchedule class is not meant to be constructed directly.
	/// Use FaxMessage.DefaultDeliverySchedule to get a default delivery 
	/// schedule for a fax.
	/// </remarks>
	public class FaxDeliverySchedule : ICloneable 
	{
		private FaxDeliveryType _Type;
		/// <summary>
		/// Defaults to the epoch in local time, adjusted for daylight saving, not
		/// DateTime.MinValue.
		/// </summary>
		private DateTime _OffPeakBegin = ConvertTime.ToDateTime(0);
		private DateTime _OffPeakEnd = ConvertTime.ToDateTime(0);
		private DateTime _EarliestDelivery = ConvertTime.ToDateTime(0);

		/// <summary>
		/// Constructs an instance of the FaxDeliverySchedule class. 
		/// </summary>
		public FaxDeliverySchedule()
		{}

		/// <summary>
		/// Returns a string that represents the current FaxDeliverySchedule object.
		/// </summary>
		public override string ToString()
		{
			// Only the fields used by the current Type are printed. An undefined enum value prints
			// "Unknown".
			var buf = new StringBuilder("FaxDeliverySchedule { Type=");
		
			switch (_Type)
			{
				case FaxDeliveryType.Immediate:
					buf.Append("Immediate Delivery");
					break;
				case FaxDeliveryType.OffPeak:
					// Off-peak times show only the hour and minute, without leading zeros. For
					// example, 9:05 PM prints as "9:5 PM".
					buf.AppendFormat("Off-Peak Delivery (between {0} and {1})",
						_OffPeakBegin.ToString("h:m tt"), _OffPeakEnd.ToString("h:m tt"));
					break;
				case FaxDeliveryType.Scheduled:
					buf.AppendFormat("Specific Date and Time ({0})",
						_EarliestDelivery.ToString("M/d/yy h:mm tt"));
					break;
				default:
					buf.Append("Unknown");
					break;
			}
			buf.Append(" }");
			return buf.ToString();
		}

		/// <summary>
		/// Gets/sets when to send the fax. 
		/// </summary>
		public FaxDeliveryType Type
		{
			get { return _Type; }
			set { _Type = value; }
		}

		/// <summary>
		/// Gets the duration of the daily off-peak hours period during which the
		/// fax will be transmitted.
		/// </summary>
		public DateTime OffPeakBegin
		{
			get { return _OffPeakBegin; }
			internal set { _OffPeakBegin = value; }
		}

		/// <summary>
		/// Gets the duration of the daily off-peak hours period during which the
		/// fax will be transmitted.
		/// </summary>
		public DateTime OffPeakEnd
		{
			get { return _OffPeakEnd; }
			internal set { _OffPeakEnd = value; }
		}
	
		/// <summary>
		/// Gets the date and time at which the user requests for the fax to be delivered.
		/// </summary>
		public DateTime EarliestDelivery
		{
			get { return _EarliestDelivery; }
			set { _EarliestDelivery = value; }
		}

		/// <summary>
		/// Clones the FaxDeliverySchedule object.
		/// </summary>
		protected FaxDeliverySchedule(FaxDeliverySchedule schedule)
		{
			PELMEDEX.Guard.ArgumentNotNull(schedule, "schedule");
			_Type = schedule.Type;
			_OffPeakBegin = schedule.OffPeakBegin;
			_OffPeakEnd = schedule.OffPeakEnd;
			_EarliestDelivery = schedule.EarliestDelivery;
		}

		/// <summary>
		/// Clone the FaxMessage.Schedule.
		/// <remarks>
		/// The ICloneable methods receive all the attribute changes made
		/// to the Fax.Schedule object.
		/// </remarks>
		/// </summary>
		public object Clone()
		{
			return new FaxDeliverySchedule(this);	
		}
	}
}
