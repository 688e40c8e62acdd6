/*
 * Downloads a banner image from a URL in a coroutine and shows it on an NGUI texture widget. The
 * texture is always placed on a new material, either copied from the widget's existing material or
 * built from a shader, so the original material is left unchanged.
 */
using UnityEngine;
using System.Collections;

public class BannerPopup : BasicPopup{
    #region Inspector Variables
    [SerializeField] private UITexture bannerImg = null;
    #endregion

    #region Member Variables
    private Definition def = null;
    private Configuration config = null;
    private Material mMat = null;
    private Texture2D mTex = null;
    #endregion

    #region Private Method
	private IEnumerator LoadTexture(string bannerUrl){
         WWW www = new WWW(bannerUrl);
         yield return www;
         mTex = www.texture;
         if (mTex != null)
         {
             // When the widget has no material, one is built from the "Unlit/Transparent Colored"
             // shader instead of being copied.
             if(bannerImg.material == null){
                mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
             } else {
                mMat = new Material(bannerImg.material); 
             }
             bannerImg.material = mMat;
             mMat.mainTexture = mTex;
             bannerImg.MakePixelPerfect();
         }
         www.Dispose();
     }
    #endregion
}
