namespace PELMEDEX.IceLib.Internal
{
	//Copied from SessionUtils.h.

	///<summary>
	///Internal use only. The toggle status options.
	///</summary>
	internal enum InternalToggleParams
	{
		/// <summary>
		/// [comment=Not an actual toggle value,but is used for value validation.]
		/// </summary>
		eToggleFirst = 6,

		/// <summary>
		/// [comment=eToggleOn/eToggleOff values must not change, since C2C depends on them]
		/// </summary>
		eToggleOn,
		/// <summary>
		/// [id=8] Follows eToggleOn (7). Both values must stay fixed, so valid toggles lie strictly
		/// between eToggleFirst (6) and eToggleLast (9).
		/// </summary>
		eToggleOff,

		/// <summary>
		/// [comment=Not an actual toggle value,but is used for value validation.]
		/// </summary>
		eToggleLast
	}
}
