/*
 * Lists the lifecycle or input events that can trigger a sound, plus Custom.
 */
namespace Evolution
{
	public enum TriggerSoundOn {
		OnAwake,
		OnStart,
		OnClick,
		OnDown,
		OnRelease,
		OnEnable,
		OnDisable,
		OnDestroy,
		Custom
	}
}
