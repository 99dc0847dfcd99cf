/// <summary>
/// How GameObjectInterpolator eases its progress.
/// </summary>
public enum EaseMode {
	None,
	In,
	Out,
	Both
}
