/// <summary>
/// Main menu screens, indices into MainMenuManager.menus; NONE means no menu.
/// </summary>
public enum MENU {
	NONE = -1,
	USER_AUTHENTICATION = 0,
	PLAYER_STATS = 1,
	LOAD_GAME = 5
}
