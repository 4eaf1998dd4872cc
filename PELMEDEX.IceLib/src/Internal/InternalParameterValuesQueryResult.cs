/*
 * These are result codes for a parameter-values query, with eSuccess at 0.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal enum InternalParameterValuesQueryResult
  {
    eSuccess = 0,
    eQueryNotSupported = 1
  }
}
