/*
 * Main-menu navigation that inherits all stack behavior unchanged from BaseNavigationConroller.
 */
using UnityEngine;

public class MainMenuNavigationController : BaseNavigationConroller
{
}
