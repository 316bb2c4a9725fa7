/*
 * Runs a chain of follow-up screens for one parent record: an automatic event screen first, then
 * an automatic inspection screen, then a final move forward to a new URI or back. Each finished
 * auto screen raises the subscriber service's AutoScreenCompleted event, which closes that screen
 * and calls Execute again for the next step. The boolean flags hold the chain's progress between
 * those calls.
 */
namespace QuateRio.Mobile.Core
{
  public class AutoScreenManager
  {
    bool autoEvent;
    bool autoInspection;
    string className;
    int oid;
    string id;
    bool moveForward;
    string newUri;
    AutoScreenCompleted autoScreensListener;

    public AutoScreenManager(bool autoEvent,
      bool autoInspection,
      string className,
      int oid,
      string id,
      bool moveForward,
      string newUri)
    {
      this.autoEvent = autoEvent;
      this.autoInspection = autoInspection;
      this.className = className;
      this.oid = oid;
      this.id = id;
      this.moveForward = moveForward;
      this.newUri = newUri;

      // The delegate is kept in a field so the same instance can be removed when the chain ends.
      autoScreensListener = new AutoScreenCompleted(ProcessNextStep);
      MobileApp.GetServiceMgr().GetService<ISubscriberService>().AutoScreenCompleted += autoScreensListener;
    }

    public void Execute()
    {
      if (autoEvent)
      {
        // The flag is cleared before the screen opens, so the next Execute call, whether from
        // ProcessNextStep or from a failed navigation, moves on instead of reopening it.
        autoEvent = false;
        ExecuteAutoEvent();
        return;
      }
      if (autoInspection)
      {
        autoInspection = false;
        ExecuteAutoInspection();
        return;
      }
      // Unsubscribing before the final navigation stops later AutoScreenCompleted events from
      // rerunning this chain.
      MobileApp.GetServiceMgr().GetService<ISubscriberService>().AutoScreenCompleted -= autoScreensListener;
      if (moveForward == true)
      {
        // Moving forward with a null or empty URI leaves the current screen showing.
        if (string.IsNullOrEmpty(newUri) == false)
        {
          MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen(newUri);
        }
      }
      else
      {
        MobileApp.GetServiceMgr().GetService<INavigationService>().Back();
      }
    }

    void ProcessNextStep()
    {
      // Back closes the auto screen that just completed, before Execute opens the next one.
      MobileApp.GetServiceMgr().GetService<INavigationService>().Back();
      Execute();
    }

    private void ExecuteAutoEvent()
    {
      try
      {
        string eventUri = string.Format("Mobile/Child/Add?childname=Events&classname={0}Events&auto=true&parentoid={1}&parentid={2}",
          className, oid, id);
        MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen(eventUri);
      }
      catch (MobileException)
      {
        MobileApp.GetServiceMgr().GetService<IMessageService>().DisplayMessage("Auto events feature will not function because the event edit screen does not exist on this device.", MessageType.Warning);
        // The chain goes on without this screen, to the next step or the final navigation.
        Execute();
      }
    }

    private void ExecuteAutoInspection()
    {
      try
      {
        string inspectionUri = string.Format("Mobile/Child/Add?&childname=Inspections&classname={0}Inspections&auto=true&parentoid={1}&parentid={2}",
          className, oid, id);
        MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen(inspectionUri);
      }
      catch (MobileException)
      {
        MobileApp.GetServiceMgr().GetService<IMessageService>().DisplayMessage("Auto inspection feature will not function because the inspection edit screen does not exist on this device.", MessageType.Warning);
        Execute();
      }
    }
  }
}
