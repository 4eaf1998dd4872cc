/*
 * Event data holding one EventAttributeType, which the guard checks as a valid enum value on
 * construction and which cannot change afterwards.
 */
using System;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public class AttributeEventArgs : EventArgs
	{
		private readonly EventAttributeType _EventAttributeType;
		
		public AttributeEventArgs(EventAttributeType eventAttributeType)
		{
			PELMEDEX.Guard.ArgumentIsValidEnumValue<EventAttributeType>(eventAttributeType, "eventAttributeType");
			_EventAttributeType = eventAttributeType;
		}
		
		public EventAttributeType EventAttributeType
		{
			get { return _EventAttributeType; }
		}
	}
}
