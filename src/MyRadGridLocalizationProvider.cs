/*
 * Replaces the grid's new-row prompt with task-specific text, and passes every other string id to
 * the Telerik base provider.
 */
namespace storybox
{
    using Telerik.WinControls;
    using Telerik.WinControls.UI;
    using Telerik.WinControls.UI.Localization;

    public class MyRadGridLocalizationProvider : RadGridLocalizationProvider
    {
        public override string GetLocalizedString(string id)
        {
            string str = id;
            if ((str != null) && (str == "AddNewRowString"))
            {
                return "Click here to add new task";
            }
            return base.GetLocalizedString(id);
        }
    }
}
