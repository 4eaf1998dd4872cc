using System;
using System.IO;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Describes an individual entry in a Fax document.  Stores the attributes
	/// of the entry.  
	/// </summary>
	[Serializable()]
	public class FaxPageAttributes : ICloneable
	{
		/// <summary>
		/// Occurs when at least one attribute is changed.
		/// </summary>
		public event EventHandler<AttributeEventArgs> AttributeChange;

		/// <summary>
		/// Gets or sets the color scheme of the page.
		/// </summary>
		public FaxColorScheme ColorScheme
		{
			get
			{
				return _colorScheme;
			}
			set
			{
				_colorScheme = value;

				if ( AttributeChange != null )
				{
					AttributeChange ( this, new AttributeEventArgs ( EventAttributeType.ColorScheme ) );
				}
			}
		}

		/// <summary>
		/// Gets or sets the resolution of the image.
		/// </summary>
		public PageResolution Resolution
		{
			get
			{
				return _resolution;
			}
			set
			{
				_resolution = value;

				if ( AttributeChange != null )
				{
					AttributeChange ( this, new AttributeEventArgs ( EventAttributeType.Resolution ) );
				}
			}
		}

		/// <summary>
		/// Gets or sets the orientation of the page.
		/// </summary>
		public FaxOrientation Orientation
		{
			get
			{
				return _orientation;
			}
			set
			{
				_orientation = value;

				if ( AttributeChange != null )
				{
					AttributeChange ( this, new AttributeEventArgs ( EventAttributeType.Orientation ) );
				}
			}
		}

		/// <summary>
		/// Gets or sets the rotation of the page content.
		/// </summary>
		public FaxRotation Rotation
		{
			get
			{
				return _rotation;
			}
			set
			{
				_rotation = value;

				if ( AttributeChange != null )
				{
					AttributeChange ( this, new AttributeEventArgs ( EventAttributeType.Rotation ) );
				}
			}
		}


		/// <summary>
		/// Initializes a new instance of the FaxPageAttributes class.
		/// </summary>
		public FaxPageAttributes ()
		{
		}

		/// <summary>
		/// Constructs a FaxPageAttributes from the attribute data at the
		/// current position of dataStream.  For files, use File.OpenRead.
		/// </summary>
		public static FaxPageAttributes FromStream ( Stream dataStream )
		{
			using ( ScopeTrace ts = TraceTopics.UnifiedMessaging.scope() )
			{
				try
				{
					Guard.ArgumentNotNull ( dataStream, "dataStream" );

					// Setters run on the new instance, but no handler can be attached yet, so no
					// AttributeChange events fire during the read.
					FaxPageAttributes returnValue = new FaxPageAttributes();

					// Read the rest of the data.
					BinaryReader reader = new BinaryReader ( dataStream );

					// Field order must match Serialize: rotation, orientation, color scheme, then
					// horizontal and vertical resolution, each four bytes, twenty bytes in all.
					returnValue.Rotation = ( FaxRotation ) reader.ReadUInt32();
					returnValue.Orientation = ( FaxOrientation ) reader.ReadUInt32();
					// Color scheme is read as signed but written as unsigned; the bit pattern is
					// the same, so values round-trip.
					returnValue.ColorScheme = ( FaxColorScheme ) reader.ReadInt32();
					returnValue.Resolution = new PageResolution(
						( int ) reader.ReadUInt32(),
						( int ) reader.ReadUInt32() );

					return returnValue;
				}
				catch ( EndOfStreamException endEx )
				{
					TraceTopics.UnifiedMessaging.exception ( endEx, "Read beyond end of stream, incorrect attribute format" );
					throw;
				}
				catch ( System.IO.IOException ioEx )
				{
					TraceTopics.UnifiedMessaging.exception ( ioEx, "Unknown IO read error" );
					throw;
				}
				catch ( Exception ex )
				{
					TraceTopics.UnifiedMessaging.exception ( ex );
					throw;
				}
			}
		}

		/// <summary>
		/// Serializes the attributes.  You must create the stream yourself.
		/// </summary>
		/// <param name="dataStream">The stream to write to.</param>
		public void Serialize ( Stream dataStream )
		{
			using ( ScopeTrace ts = TraceTopics.UnifiedMessaging.scope() )
			{
				try
				{
					BinaryWriter writer = new BinaryWriter ( dataStream );
					// Writing always starts at position zero of the stream, overwriting any
					// earlier data, while FromStream reads from the current position; the stream
					// must be seekable.
					writer.Seek ( 0, SeekOrigin.Begin );

					// Write the rest of the data at the moment.
					writer.Write ( ( uint ) _rotation );
					writer.Write ( ( uint ) _orientation );
					writer.Write ( ( uint ) _colorScheme );
					writer.Write ( ( uint ) _resolution.Horizontal );
					// The writer is not flushed or disposed here, so the caller owns the stream
					// and must flush it.
					writer.Write ( ( uint ) _resolution.Vertical );
				}
				catch ( System.ObjectDisposedException dispEx )
				{
					TraceTopics.UnifiedMessaging.exception(dispEx, "Attempt to write to a closed stream");
					throw;
				}
				catch ( System.IO.IOException ioEx )
				{
					TraceTopics.UnifiedMessaging.exception(ioEx, "Unknown IO write error");
					throw;
				}
				catch (Exception ex)
				{
					TraceTopics.UnifiedMessaging.exception(ex);
					throw;
				} 
			}
		}

		/// <summary>
		/// Returns a string representation of the attributes in a form
		/// suitable for printing.
		/// </summary>
		/// <returns>System.String</returns>
		public override string ToString()
		{
			return String.Format
			(
				"FaxPageAttributes\n" +
				"Rotation:{0}\n" +
				"Orientation:{1}\n" +
				"ColorScheme:{2}\n" +
				"Resolution:({3},{4})",
				_rotation.ToString(),
				_orientation.ToString(),
				ColorScheme.ToString(),
				_resolution.Horizontal.ToString(),
				_resolution.Vertical.ToString()
			);
		}

		#region ICloneable Members

		/// <summary>
		/// The copy constructor.
		/// </summary>
		/// <param name="pageAttributes"></param>
		protected FaxPageAttributes ( FaxPageAttributes pageAttributes )
		{
			// The copy constructor assigns fields directly, so no AttributeChange events are
			// raised and the clone starts with no handlers attached.
			_colorScheme = pageAttributes.ColorScheme;
			_resolution = pageAttributes.Resolution;
			_orientation = pageAttributes.Orientation;
			_rotation = pageAttributes.Rotation;
		}

		/// <summary>
		/// Creates a copy of a existing instance of this class.
		/// </summary>
		/// <returns></returns>
		public Object Clone()
		{
			return new FaxPageAttributes ( this );
		}

		#endregion

		#region Fields

		private FaxColorScheme _colorScheme;
		private PageResolution _resolution;
		private FaxOrientation _orientation;
		private FaxRotation _rotation;

		#endregion
	}
}
