using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UISprite))]
[AddComponentMenu("NGUI/UI/Sprite Animation Advanced")]
public class UISpriteAnimationAdvanced : MonoBehaviour
{
	public enum AnimationMode
	{
		Normal,
		Reverse,
		PingPong
	}

	[HideInInspector]
	[SerializeField]
	private AnimationMode mode = AnimationMode.Normal;
	/// <summary>
	/// The current direction in PingPong mode; it is cleared when a cycle ends or on Stop.
	/// </summary>
	private bool reverse = false;

    [SerializeField] [HideInInspector] int mFPS = 30;
    [SerializeField] [HideInInspector] string mPrefix = string.Empty;
    [SerializeField] [HideInInspector] bool mLoop = true;
    bool mActive = true;
    List<string> mSpriteNames = new List<string>();
    UISprite mSprite;
    float mDelta = 0f;
    int mIndex = 0;

    /// <summary>
    /// Number of frames in the animation.
    /// </summary>
    public int frames { get { return mSpriteNames.Count; } }

    /// <summary>
    /// Animation framerate.
    /// </summary>
    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }

    /// <summary>
    /// Set the name prefix used to filter sprites from the atlas.
    /// </summary>
    public string namePrefix
    {
        get { return mPrefix; }
        set
        {
            if (mPrefix != value)
            {
                mPrefix = value;
                RebuildSpriteList();
            }
        }
    }

    /// <summary>
    /// Set to 'false' if you don't want the animation to loop.
    /// </summary>
    public bool loop { get { return mLoop; } set { mLoop = value; } }

    /// <summary>
    /// Is the animation still playing?
    /// </summary>
    public bool isPlaying { get { return mActive && enabled; } }

    void Start() { RebuildSpriteList(); }

    void Update()
    {
        // A single frame or none never animates; this also protects the indexing below.
        if (mSpriteNames.Count > 1 && Application.isPlaying)
        {
            mDelta += Time.deltaTime;
            // With an FPS of zero or less, the rate is 0 and the frame changes on every Update.
            float rate = (mFPS > 0f) ? 1f / mFPS : 0f;
            if (rate < mDelta)
            {
                // The extra time is kept, so frame timing does not drift; with rate 0 the delta is
                // reset.
                mDelta = (rate > 0f) ? mDelta - rate : 0f;
				switch (mode)
				{
					case AnimationMode.Normal:
						if (++mIndex >= mSpriteNames.Count)
						{
							if (!loop)
							{
								mIndex = mSpriteNames.Count - 1;
								enabled = false; // Disable the script
							}
							else
								mIndex = 0; // Loop
						}
						break;
					case AnimationMode.Reverse:
						// The wrap happens after the first frame has been shown, so in a loop index 0
						// stays visible for one step like the other frames.
						if (--mIndex < 0)
						{
							if (!loop)
							{
								mIndex = 0;
								enabled = false; // Disable the script
							}
							else
								mIndex = mSpriteNames.Count - 1; // Loop
						}
						break;
					case AnimationMode.PingPong:
						if (!reverse)
						{
							if (++mIndex >= mSpriteNames.Count)
							{
								// Turning back at the last frame leaves it on screen for one step
								// before the index goes down.
								mIndex = mSpriteNames.Count - 1;
								reverse = true;
							}
						}
						else 
						{
							if (--mIndex <= 0)
							{
								if (!loop)
								{
									reverse = false;
									mIndex = 0;
									enabled = false; // Disable the script
								}
								else
								{
									reverse = false;
									mIndex = 0;
								}
							}
						}
						break;
				}
                mSprite.spriteName = mSpriteNames[mIndex];
                mSprite.MakePixelPerfect();
            }
        }
    }

    void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();

        if (mSprite != null && mSprite.atlas != null)
        {
            List<UISpriteData> sprites = mSprite.atlas.spriteList;

            for (int i = 0, imax = sprites.Count; i < imax; ++i)
            {
                UISpriteData sprite = sprites[i];

                if (string.IsNullOrEmpty(mPrefix) || sprite.name.StartsWith(mPrefix))
                {
                    mSpriteNames.Add(sprite.name);
                }
            }
            // Sorted by name, so frames need names that sort in order, such as zero-padded numbers
            // ("run01" before "run10").
            mSpriteNames.Sort();
        }
    }

    /// <summary>
    /// Reset the animation to the beginning.
    /// </summary>
    public void Reset()
    {
        mActive = true;
		// Reverse mode starts from the last frame; the other modes start from the first.
		if (this.mode == AnimationMode.Reverse)
		{
			this.mIndex = this.mSpriteNames.Count - 1;
		}
		else
		{
			this.mIndex = 0;
		}
        if (mSprite != null && mSpriteNames.Count > 0)
        {
            mSprite.spriteName = mSpriteNames[mIndex];
            mSprite.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Pause the animation.
    /// </summary>
    public void Stop()
    {
        if (mSpriteNames.Count > 1 && Application.isPlaying)
        {
			this.reverse = false;
            enabled = false;
            // Always shows frame 0, whichever mode is in use.
            mSprite.spriteName = mSpriteNames[0];
            mSprite.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Resume playing the animation.
    /// </summary>
    public void Play(bool reset) {
        if (reset) Reset();
        enabled = true;
    }
}
