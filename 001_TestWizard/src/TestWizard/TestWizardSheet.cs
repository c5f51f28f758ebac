/*
 * Builds the wizard from four pages, shown in the order added, and holds the WizardData that tests
 * read the choices back from.
 */
namespace TestWizard
{
    public class TestWizardSheet : Wizard.UI.WizardSheet
    {
        public WizardData wizData = new WizardData();

        public TestWizardSheet()
        {
            this.Pages.Add(new _4FeaturesPage());
            this.Pages.Add(new _5DestinationPage());
            this.Pages.Add(new _6ReadyPage());
            this.Pages.Add(new _7FinishPage());
        }
    }
}
