/*
 * Sets the static Instance to this theme manager and then runs Init, in place of the base Awake.
 */
using UnityEngine;

public class OceanThemeManager : ThemeManager
{
	public static OceanThemeManager Instance;
	
	protected override void Awake()
	{
		Instance = this;
		Init ();
	}
}
