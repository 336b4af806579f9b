/*
 * On iPhone a click first tries the Facebook app link, and if the app is not paused within one
 * second it opens the regular URL instead. Other platforms open the regular URL straight away.
 */
using System.Collections;
using UnityEngine;

public class OpenFacebookURLButton : OpenURLButton
{
    #region Inspector variables
            
    public string iOSFacebookURL = "fb://page/100000000000000";

    #endregion
        
    #region Variables 
        
    private bool LeftApp { get; set; }
       
    #endregion
        
    #region Methods
        
    protected override void OnClick()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            this.StartCoroutine(this.OpenFacebookPage());
        }
        else
        {
            Application.OpenURL(this.CurrentURL);
        }
    }

    private IEnumerator OpenFacebookPage()
    {
        this.LeftApp = false;
        Application.OpenURL(this.iOSFacebookURL);

        yield return new WaitForSeconds(1);
        if (this.LeftApp)
        {
            this.LeftApp = false;
        }
        else
        {
            Application.OpenURL(this.CurrentURL);
        }
    }

    /// <summary>
    /// Takes no argument, so a pause and a resume both set the flag; either one counts as the link
    /// having left the app.
    /// </summary>
    private void OnApplicationPause()
    {
        this.LeftApp = true;
    }
        
    #endregion
}
