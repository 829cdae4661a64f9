using UnityEngine;
using ProtobufSPC;

/// <summary>
/// Screen des options du jeu.
/// </summary>
public class OptionsScreen : UIScreen 
{
    #region Variable and Constructor

    #endregion


    /// <summary>
    /// Event: Bouton pour revenir en arriere.
    /// </summary>
    public void ButtonBackOnClick()
    {
        // Only returns to the main menu; nothing is saved here.
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
    }
}
