/*
 * Holds inspector-assigned references to a dungeon's icon sprite, boss sprite and name label, and
 * exposes each through a read-write property so other code can fill them in.
 */
using UnityEngine;

public class DungeonIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite iconImage;

    [SerializeField]
    private UISprite bossImage;

    [SerializeField]
    private UILabel dungeonName;

	#region Public properties

    public UISprite BossImage
    {
        get { return bossImage; }
		set { bossImage = value; }
    }

    public UISprite IconImage
    {
        get { return iconImage; }
        set { iconImage = value; }
    }

    public UILabel DungeonName
    {
        get { return dungeonName; }
        set { dungeonName = value; }
    }
	
	#endregion
}
