using UnityEngine;

/// <summary>
/// Attach this script to a label and it will make it appear as if the text was being typed out in real-time.
/// </summary>

[RequireComponent(typeof(UILabel))]
public class TypewriterEffectAdv : MonoBehaviour
{
    UILabel mLabel;
    string mText;
    int mOffset = 0;
    float mNextChar = 0f;

    /// <summary>
    /// How many characters will appear per second.
    /// </summary>

    public int charsPerSecond = 40;

    void Start()
    {



    }

    /// <summary>
    /// pLabel does not have to be this object's own label; the required UILabel is never used.
    /// </summary>
    public void StartTyping(UILabel pLabel, string pText)
    {
        mLabel = pLabel;


        // Reset the counter
        mOffset = 0;
        mNextChar = 0f;

        // This effect works with the non-processed version of the labels text -- the one that has tags and newlines and such.
        mLabel.supportEncoding = false;
        mLabel.symbolStyle = NGUIText.SymbolStyle.None;

        // Keep a copy of the full text and clear the end label's text
        if (mLabel.ambigiousFont is UIFont)
        {
            ((UIFont)mLabel.ambigiousFont).WrapText(pText, out mText);
        }
        else
        {
            mLabel.UpdateNGUIText();
            NGUIText.WrapText((Font)mLabel.ambigiousFont, pText, out mText);
        }

        // Start the typewriter effect
        enabled = true;
    }

    /// <summary>
    /// Show the entire text at once.
    /// </summary>

    public void ShowAll()
    {
        // Throws if StartTyping has never been called, because mText is null.
        mOffset = mText.Length;
        mLabel.text = mText;
        enabled = false;
    }

    /// <summary>
    /// Advance the label's text over time.
    /// </summary>

    void Update()
    {
        if (!enabled)
            return;
        if (mText == null)
        {
            enabled = false;
            return;
        }

        if (mOffset < mText.Length)
        {
            if (mNextChar <= Time.time)
            {
                // Kept at least 1 so that the division below never divides by zero.
                charsPerSecond = Mathf.Max(1, charsPerSecond);

                // Periods and end-of-line characters should pause for a longer time.
                float delay = 1f / charsPerSecond;
                char ch = mText[mOffset];

                // The delay set after showing this character applies before the next one; at 40
                // per second, 0.025 s becomes 0.1 s after punctuation or a newline.
                if (ch == '.' || ch == '\n' || ch == '!' || ch == '?')
                    delay *= 4f;

                mNextChar = Time.time + delay;
                mLabel.text = mText.Substring(0, ++mOffset);
            }
        }
        else enabled = false;
    }
}
