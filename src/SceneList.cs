/// <summary>
/// Scene names for GoScene.gotoScene; menu is the only one.
/// </summary>
public enum SceneList { menu }
