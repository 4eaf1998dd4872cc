/*
 * These are kinds of parameter-values query; the default value 0 is eQueryListValues.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal enum InternalParameterValuesQueryType
  {
    eQueryListValues = 0,
    eQueryListOwnerMembers = 1,
    eQueryListMemberOwners = 2
  }
}
