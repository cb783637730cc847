/*
 * The main menu screen, which adds nothing to MenuBase's shared show behaviour.
 */
using UnityEngine;

public class MainMenu : MenuBase
{

}
