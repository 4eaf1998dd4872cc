/*
 * Internal generic contract pairing an untyped merge step, which returns a list of property enum
 * values, with a getter for an entry object.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.People
{
	internal interface IWatchedObjectHelper<TObjectEntry, TPropertyEnum>
	{
		List<TPropertyEnum> HelperMergeDiff(object newObject);
		TObjectEntry GetWrapperObject();
	}
}
