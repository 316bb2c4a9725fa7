/*
 * Implements IPresenter with empty lifecycle hooks and with navigation and sync checks that always
 * return true, so subclasses override only what they need. The URI parsed in the constructor, or
 * replaced through SetUri, backs the typed query helpers. Each helper returns the lookup's result
 * flag and writes the value through its ref argument.
 */
namespace QuateRio.Mobile.Core
{
  // common base for all screen presenters; wraps the uri used to open the screen --
  public class PresenterBase : IPresenter
  {
    private URI uri;
    /// <summary>
    /// Stays empty until a subclass sets it; FindPresenter sets it to "Find". ScreenName returns
    /// this value.
    /// </summary>
    protected string screen = "";

    public PresenterBase(string uriPath)
    {
      uri = new URI(uriPath);
    }

    #region IPresenter Members
    public virtual void Load()
    {
    }
    public virtual void Unload()
    {
    }
    public virtual void MakeInactive()
    {
    }
    public virtual void Reload()
    {
    }
    public virtual bool CanNavigateForward(string uri)
    {
      return true;
    }
    public virtual bool CanNavigateBackward()
    {
      return true;
    }
    public virtual bool CanSync()
    {
      return true;
    }
    #endregion

    public string ScreenName
    {
      get { return screen; }
    }

    /// <summary>
    /// Replaces the parsed URI, so every later helper call reads keys from the new path.
    /// </summary>
    protected void SetUri(string uriPath)
    {
      uri = new URI(uriPath);
    }

    // uri helpers --
    public string GetOperation()
    {
      return uri.GetOperation();
    }
    public bool GetUriString(string variable, ref string value)
    {
      return uri.GetKeyValueString(variable, ref value);
    }
    public bool GetUriInteger(string variable, ref int value)
    {
      return uri.GetKeyValueInt(variable, ref value);
    }
    public bool GetUriBoolean(string variable, ref bool value)
    {
      return uri.GetKeyValueBool(variable, ref value);
    }
    public bool GetUriDouble(string variable, ref double value)
    {
      return uri.GetKeyValueDouble(variable, ref value);
    }
    public string GetUriBaseComponent()
    {
      return uri.BaseComponent;
    }
    public string GetUriSubComponent()
    {
      return uri.SubComponent;
    }
  }
}
