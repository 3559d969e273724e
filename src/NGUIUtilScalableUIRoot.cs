/*
 * Each frame, in the editor as well as at runtime, sets the UIRoot's manual height so that a
 * manualWidth by manualHeight reference area fits the screen. The UIRoot's automatic mode is
 * switched off, and its height limits are pushed to their widest values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NGUIUtilScalableUIRoot : MonoBehaviour {
    private UIRoot uiRoot_;
    public int manualWidth  = 480;      // manuaHeightに対する基準の幅, 横画面の場合は設定しても意味なし
    public int manualHeight = 800;      // カメラの視野が基準高になる.. 基準幅は fixedAspect で縦横比から勝手に計算

    void Awake() {
        uiRoot_ = GetComponent< UIRoot >();
    }

    void Update() {
        if ( uiRoot_ == null || manualWidth <= 0 || manualHeight <= 0 ) {
            return;
        }

        float scaledHeight = manualHeight;

        // aspect ratio   实际画面 / (实际画面 * 基准画面)
        float ratio = ( float )( Screen.height * manualWidth ) / ( float )( Screen.width * manualHeight );
        if ( ratio > 1f ) {
            scaledHeight *= ratio;
        }

        // 手动改变ManualHeight只有automatic为false的情况下才能保留
        if (uiRoot_.automatic)
            uiRoot_.automatic = false;
        // 对UIRoot的数据进行更新
        if ( uiRoot_.manualHeight != scaledHeight ) {
            // Half values round away from zero, so 960.5 becomes 961.
            uiRoot_.manualHeight = ( int )( System.Math.Round( scaledHeight, 0, System.MidpointRounding.AwayFromZero ) );
        }
        if ( uiRoot_.minimumHeight > 1 ) {
            uiRoot_.minimumHeight = 1;
        } 
        if ( uiRoot_.maximumHeight < int.MaxValue ) {
            uiRoot_.maximumHeight = int.MaxValue;
        } 
    }
}
