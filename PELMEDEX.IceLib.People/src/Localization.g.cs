using System.Globalization;
using System.Resources;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
  internal class Localization
  {
    private static readonly object _SyncRoot = new object();
    static Localization _Instance;
    private readonly ResourceManager _ResourceManager;

    private Localization()
    {
      _ResourceManager = new ResourceManager("PELMEDEX.IceLib.People.Strings", GetType().Assembly);
    }

    /// <summary>
    /// Load the specified string from the .resx file, using the culture information of the user's session.
    /// If no user culture information is found, the current culture information takes precedence.
    /// </summary>
    public static string LoadString(Connection.Session session, string resourceId)
    {
      return LoadString(session != null ? session.CultureInfo : null, resourceId);
    }

    public static string LoadString(CultureInfo cultureInfo, string resourceId)
    {
      if(_Instance == null)
      {
        lock(_SyncRoot)
        {
          if(_Instance == null)
          {
            _Instance = new Localization();
          }
        }
      }

      try
      {
        var text = _Instance._ResourceManager.GetString(resourceId, cultureInfo);
        if(string.IsNullOrEmpty(text))
        {
          TraceTopics.People.warning("Error loading string {}::{}", _Instance._ResourceManager.BaseName, resourceId);
        }

        return text;
      }
      catch(MissingManifestResourceException)
      {
        // Unit test which doesn't care about certain strings
      }
      return null;
    }

    public static string LoadStringWithThreadCulture(string resourceId)
    {
      return LoadString((CultureInfo)null, resourceId);
    }
  }
}
