/*
 * Button that flips a boolean on each click. It shows toggled_texture while the value is true and
 * active_texture while it is false, and reports the new value through a ToggleRelayer.
 */
using UnityEngine;

[AddComponentMenu("HUD/ToggleButton")]
public class HUDToggleButton : HUDButton
{
	public Texture2D toggled_texture;
	/// <summary>
	/// Starts true, so the first click reports false.
	/// </summary>
	private bool _state = true;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

    }

    protected override void execute_once()
    {
        if (!responsive) return;
        _state = !_state;
        // The look changes before the relayer is told about the new state.
        _updateTexture();

        _execute(null);

        if (animator)
        {
            animator.Stop();
            animator.Play("press");
        }
        Audio.play(click_sound);
    }

    protected override void _execute(Object obj)
    {
        ToggleRelayer relayer = this.GetComponent<ToggleRelayer>();
        if (relayer != null)
            relayer.execute(this._state);
    }

    private void _updateTexture()
    {
        // The material is replaced directly. A later hilit change in HUDButton puts its active or
        // inactive texture back over it.
        Material mat = HUDManager.active_instance.request_material(_state ? toggled_texture : active_texture);
        display_object.renderer.sharedMaterial = mat;
    }
	
	/// <summary>
	/// Changes the state and its look without notifying the relayer or playing sound.
	/// </summary>
	public void setState(bool state)
	{
		_state = state;
		_updateTexture();
	}
}
