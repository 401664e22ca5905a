/*
 * Base for wizard screens: subclasses draw their text and buttons and set nextPage to request a
 * transition.
 */
using UnityEngine;

public abstract class WizardPage
{
	protected WizardPage nextPage;
	
	public abstract void DoText ();
	public abstract void DoButtons ();

	public WizardPage GetNextPage ()
    {
		WizardPage nextPage;
		
		// Null means no transition was requested, so the wizard keeps showing this page.
		if (this.nextPage == null)
        {
			nextPage = this;
		}
        else
        {
			nextPage = this.nextPage;
		}
		
		return nextPage;
	}
}
