using System;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Used to encapsulate fax page settings.
	/// </summary>
	public class FaxPageSettings
	{
		/// <summary>
		/// Constructs a new instance of FaxPageSettings.
		/// </summary>
		/// <param name="faxImageSettings">Scaling and fitting settings for a fax queued for transmission.</param>
		/// <param name="faxImageQuality">Image quality setting for a fax queued for transmission.</param>
		/// <param name="faxPageSize">Paper size setting for a fax queued for transmission.</param>
		public FaxPageSettings(FaxImageSettings faxImageSettings, FaxImageQuality faxImageQuality, FaxPageSize faxPageSize)
		{
			this.FaxImageSettings = faxImageSettings;
			this.FaxImageQuality = faxImageQuality;
			this.FaxPageSize = faxPageSize;
		}

		/// <summary>
		/// Each value goes through the validating setters again, so a copy of a valid instance
		/// stays valid.
		/// </summary>
		internal FaxPageSettings ( FaxPageSettings faxPageSettingsToCopy )
		{
			this.FaxImageSettings = faxPageSettingsToCopy.FaxImageSettings;
			this.FaxImageQuality = faxPageSettingsToCopy.FaxImageQuality;
			this.FaxPageSize = faxPageSettingsToCopy.FaxPageSize;
		}

		/// <summary>
		/// Gets or sets an image setting for a fax queued for transmission.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when determined to be outside the range of permitted values from setting.</exception>
		/// <exception cref="ArgumentException">Thrown when Fit to page is not set and maintain aspect ratio is.</exception>
        public FaxImageSettings FaxImageSettings
        {
            get
            {
                return _FaxImageSettings;
            }
            set
            {
                try
                {
                    // Any bit outside Center, FitToPage and MaintainAspectRatio is rejected; combinations
                    // of those three are allowed.
                    if((value & ~(FaxImageSettings.Center | FaxImageSettings.FitToPage | FaxImageSettings.MaintainAspectRatio)) != 0)
                    {
						throw new ArgumentOutOfRangeException();
                    }

					// MaintainAspectRatio is only valid together with FitToPage; for example
					// MaintainAspectRatio alone throws, and it is accepted with FitToPage.
					if((value & FaxImageSettings.MaintainAspectRatio) == FaxImageSettings.MaintainAspectRatio)
					{
						if((value & FaxImageSettings.FitToPage) != FaxImageSettings.FitToPage)
						{
							throw new ArgumentException();
						}
					}

                    _FaxImageSettings = value;
                }
                catch(Exception e)
                {
					Internal.TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

		/// <summary>
		/// Gets or sets an image quality setting for a fax queued for transmission.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when setting value is determined to not be defined.</exception>
        public FaxImageQuality FaxImageQuality
        {
            get
            {
                return _FaxImageQuality;
            }
            set
            {
                try
                {
                    if(!Enum.IsDefined(typeof(FaxImageQuality), value))
                    {
						throw new ArgumentOutOfRangeException();
                    }

                    _FaxImageQuality = value;
                }
                catch(Exception e)
                {
					Internal.TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

		/// <summary>
		/// Gets or sets a page size setting for a fax queued for transmission.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when setting value is determined to not be defined.</exception>
        public FaxPageSize FaxPageSize
        {
            get
            {
                return _FaxPageSize;
            }
            set
            {
                try
                {
                    if(!Enum.IsDefined(typeof(FaxPageSize), value))
                    {
						throw new ArgumentOutOfRangeException();
                    }

                    _FaxPageSize = value;
                }
                catch(Exception e)
                {
					Internal.TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

		/// <summary>
		/// Width in inches; Letter and Legal share 8.5, and unknown sizes fall back to Letter with
		/// a warning.
		/// </summary>
		internal float PageWidth
		{
			get
			{
				float pageWidth;
				switch ( this.FaxPageSize )
				{
					case FaxPageSize.Letter:
						pageWidth = 8.5f;
						break;
					case FaxPageSize.Legal:
						pageWidth = 8.5f;
						break;
					case FaxPageSize.A4:
						pageWidth = 8.26f;
						break;
					default:
						Internal.TraceTopics.UnifiedMessaging.warning("Unknown fax page size setting.  Using Letter.");
						pageWidth = 8.5f;
						break;
				}

				return pageWidth;
			}
		}

		/// <summary>
		/// Height in inches, matching the values used by GetPageHeightInPixels.
		/// </summary>
		internal float PageHeight
		{
			get
			{
				float pageHeight;
				switch ( this.FaxPageSize )
				{
					case FaxPageSize.Letter:
						pageHeight = 11f;
						break;
					case FaxPageSize.Legal:
						pageHeight = 14f;
						break;
					case FaxPageSize.A4:
						pageHeight = 11.69f;
						break;
					default:
						Internal.TraceTopics.UnifiedMessaging.warning("Unknown fax page size setting.  Using Letter.");
						pageHeight = 11f;
						break;
				}

				return pageHeight;
			}
		}

		internal static int GetPageHeightInPixels ( FaxPageSize size, FaxImageQuality quality )
		{
			float pageHeight;
			switch ( size )
			{
				case FaxPageSize.Letter:
					pageHeight = 11f;
					break;
				case FaxPageSize.Legal:
					pageHeight = 14f;
					break;
				case FaxPageSize.A4:
					pageHeight = 11.69f;
					break;
				default:
					Internal.TraceTopics.UnifiedMessaging.warning("Unknown fax page size setting.  Using Letter.");
					pageHeight = 11f;
					break;
			}

			// Fine quality doubles the vertical density to 196 lines per inch, otherwise 98.
			// Letter at Fine gives 11 × 196 = 2156 pixels, or 1078 at normal quality.
			if ( quality == FaxImageQuality.Fine )
			{
				pageHeight *= 196f;
			}
			else
			{
				pageHeight *= 98f;
			}

			// The cast truncates; A4 at Fine gives 11.69 × 196 = 2291.24, which becomes 2291.
			return (int) pageHeight;
		}

		internal static int GetPageWidthInPixels ( FaxPageSize size, FaxImageQuality quality )
		{
			float pageWidth;

			switch ( size )
			{
				case FaxPageSize.Letter:
					pageWidth = 8.5f;
					break;
				case FaxPageSize.Legal:
					pageWidth = 8.5f;
					break;
				case FaxPageSize.A4:
					pageWidth = 8.26f;
					break;
				default:
					Internal.TraceTopics.UnifiedMessaging.warning("Unknown fax page size setting.  Using Letter.");
					pageWidth = 8.5f;
					break;
			}

			// Horizontal density is a fixed 204 per inch whatever the quality; Letter gives 8.5 ×
			// 204 = 1734 and A4 gives 8.26 × 204 = 1685.04, which becomes 1685.
			pageWidth *= 204f;

			return (int) pageWidth;
		}

		/// <summary>
		/// Converts FaxPageSettings instance to a string representation.
		/// </summary>
		/// <returns>A string representation of FaxPageSettings.</returns>
		public override string ToString()
		{
			System.Text.StringBuilder resultBuilder = new System.Text.StringBuilder();
			resultBuilder.AppendFormat("{0}FaxPageSettings{1}", Environment.NewLine, Environment.NewLine);
			resultBuilder.AppendFormat("FaxImageQuality={0}{1}", _FaxImageQuality.ToString(), Environment.NewLine);
			resultBuilder.AppendFormat("FaxImageSettings={0}{1}", _FaxImageSettings.ToString(), Environment.NewLine);
			resultBuilder.AppendFormat("FaxPageSize={0}{1}", _FaxPageSize.ToString(), Environment.NewLine);
			return resultBuilder.ToString();
		}

		FaxImageSettings _FaxImageSettings;
		FaxImageQuality _FaxImageQuality;
		FaxPageSize _FaxPageSize;
	}
}
