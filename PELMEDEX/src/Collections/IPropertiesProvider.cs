/*
 * Exposes a settable bag of named, loosely typed values attached to an object.
 */
namespace PELMEDEX.Collections
{
  public interface IPropertiesProvider
  {
    #region ***   Properties / Indexer   ***
    #region  Properties

    NamedValueCollection<object> Properties { get; set; }

    #endregion
    #endregion
  }
}
