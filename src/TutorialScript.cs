/*
 * Runs a scripted, timed battle tutorial that shows captions and hand animations and acts for the
 * player. StartTutorial1 stores the battle manager and runs a coroutine that fades captions, taps
 * for the player and freezes game time around explanations. It then hands control to TutoManual1.
 * TutoImageDialog and GamenTapOn page through image prefabs on screen taps, chosen by
 * BManagerSc.TutoKind. After the TUTO_END1 images, the second coroutine fakes swipes: it tweens
 * MoveX/MoveY, which Update forwards to the player every frame. StartTutorial1 must be called
 * first, because every other path dereferences BManagerSc.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


public class TutorialScript : MonoBehaviour
{
	[SerializeField]
	private GameObject JumpGageMaskObj;

	[SerializeField]
	private GameObject TapJumpObj;
    public TextMeshProUGUI TapJumpText;

	[SerializeField]
	private GameObject BackImageObj;

	/// <summary>
	/// Assigned only in StartTutorial1, so calling any other public method before it throws a
	/// NullReferenceException.
	/// </summary>
	private BattleManagerScript BManagerSc;

	[SerializeField]
	private Animator TapAnimator;

	/// <summary>
	/// Gates GamenTapOn; TutoImageDialog sets it and the last dismissal clears it.
	/// </summary>
	private bool TapOnFlg;

	public GameObject PreStoryTutoImageObj;

	private GameObject ViewTutoImageObj;

	/// <summary>
	/// Page index for the TUTO_END1 images: 0 shows image 2, 1 shows image 3; reset to 0 when the
	/// dialog closes.
	/// </summary>
	private int ImageNo;

	/// <summary>
	/// Simulated-touch state written by SwipDousa; while the flag is true, Update sends the current
	/// MoveX/MoveY to the player each frame.
	/// </summary>
	private bool MouseMoveFlg;
	private float MoveX;
	private float MoveY;

    void Start()
    {
        TapOnFlg = false;
        MouseMoveFlg = false;
    }

    void Update()
    {
        // Update runs even when Time.timeScale is 0, so the simulated drag keeps feeding positions
        // during slow or frozen time.
        if(MouseMoveFlg) {
            BManagerSc.PlayerSc.TouchMoveFunc(false, true, MoveX, MoveY);
        }
    }

    public void StartTutorial1(BattleManagerScript bmsc) {
        BManagerSc = bmsc;
        StartCoroutine(Tutorial1Coroutine());
    }

    IEnumerator Tutorial1Coroutine() {

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(2.2f));

        BManagerSc.AreaMSc.BackSpriteBlackFade(true);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(0.5f));

        TapJumpObj.SetActive(true);

        TapJumpText.text = "タップでサークルの\n敵にジャンプします";

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(2f));

		TapAnimator.gameObject.SetActive(true);

		// Playing from normalized time 0 restarts the clip even if the animator is already in that
		// state.
		TapAnimator.Play("Init_tap", 0, 0f);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(3.4f));

		TapAnimator.gameObject.SetActive(false);

        // After the 3.4 s hand animation, performs the tap for the player.
        BManagerSc.TapPlayer();

		// SetUpdate(true) makes DOTween use unscaled time, so this fade and the text swap in
		// OnComplete still finish after timeScale is set to 0 below.
		TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
			() => {
                TapJumpText.text = "ジャンプには\nジャンプゲージを消費します";

                TapJumpText.DOFade(1f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
			}
        );

        // Waits the 0.3 s fade-out before freezing, so the jump has started and the caption swap
        // has run when time stops.
        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(0.3f));
        Time.timeScale = 0f;
        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(0.3f));
        JumpGageMaskObj.SetActive(true);

        // Holds the frozen frame for 4 s of real time; timeScale is restored before the mask is
        // hidden.
        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(4f));
        Time.timeScale = 1f;


        JumpGageMaskObj.SetActive(false);

		TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(2.5f));

        // Freezes again after 2.5 s of normal play, so the next tap below is performed while time
        // is stopped.
        Time.timeScale = 0f;

        TapJumpText.text = "空中でもジャンプできます";

		TapJumpText.DOFade(1f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(2f));

		TapAnimator.gameObject.SetActive(true);

		TapAnimator.Play("Init_tap", 0, 0f);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(3.4f));

		TapAnimator.gameObject.SetActive(false);

        BManagerSc.TapPlayer();

        // Unfreezes only after TapPlayer has been issued during the pause.
        Time.timeScale = 1f;

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(0.3f));

		TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);

		// Polls once per frame until PlayerSc.isJimen is true; if it never becomes true, the
		// tutorial stalls here.
		while(true) {
            if(BManagerSc.PlayerSc.isJimen) {

                break;
            }
            yield return null;
        }

        Time.timeScale = 0f;

        JumpGageMaskObj.SetActive(true);

        TapJumpText.text = "ジャンプゲージは地面に\n着地すると回復します";

        TapJumpText.DOFade(1f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(4f));

        JumpGageMaskObj.SetActive(false);

        Time.timeScale = 1f;

		TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(1f));

        TapJumpText.text = "それではやってみましょう";

		TapJumpText.DOFade(1f, 0.5f).SetEase(Ease.Linear).SetUpdate(true);

        // Reverses the black fade from the start, then leaves the looping tap hint running while
        // TutoManual1 takes over; the coroutine ends here.
        BManagerSc.AreaMSc.BackSpriteBlackFade(false);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(0.5f));

		TapAnimator.gameObject.SetActive(true);

		TapAnimator.Play("Loop_tap", 0, 0f);

        BManagerSc.TutoManual1();

    }

    /// <summary>
    /// Shows the closing caption and fades the background dark again; tutorial 2 does not start
    /// here but only after the image pages are tapped through.
    /// </summary>
    public void Tuto1EndFunc() {
		TapAnimator.gameObject.SetActive(false);
		TapJumpText.DOFade(0f, 0.2f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
			() => {
                TapJumpText.text = "敵を倒せましたね\n次の説明にうつります";
                TapJumpText.DOFade(1f, 0.2f).SetEase(Ease.Linear).SetUpdate(true);
			}
        );
        BManagerSc.AreaMSc.BackSpriteBlackFade(true);
    }

    /// <summary>
    /// Its only caller is GamenTapOn, after the second TUTO_END1 image is dismissed.
    /// </summary>
    void Tuto2StartFunc() {

        StartCoroutine(Tutorial2Coroutine());

    }

    /// <summary>
    /// Unlike Tuto1EndFunc, it leaves the background fade unchanged.
    /// </summary>
    public void Tuto2EndFunc() {
		TapAnimator.gameObject.SetActive(false);
		TapJumpText.DOFade(0f, 0.2f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
			() => {
                TapJumpText.text = "敵を倒せましたね\n次の戦いにうつります";
                TapJumpText.DOFade(1f, 0.2f).SetEase(Ease.Linear).SetUpdate(true);
			}
        );

    }

    IEnumerator Tutorial2Coroutine() {

        // Set before the demo so the manager reports the automatic second tutorial while the
        // swipes are simulated.
        BManagerSc.TutoKind = EN_TUTORIAL_KIND.TUTO_AUTO2_START;

        TapJumpText.text = "スワイプで矢印が出現します";

		TapJumpText.DOFade(1f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(2f));

        // Two demo passes run in turn, first with captions for the first pass, then with the other
        // captions; each pass takes 2+1+1+1+2+0.5 = 7.5 s of waiting.
        yield return StartCoroutine(SwipDousa(true));

        yield return StartCoroutine(SwipDousa(false));

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(2f));

        TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
			() => {
                TapJumpText.text = "それではやってみましょう";
                TapJumpText.DOFade(1f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
			}
        );

        BManagerSc.AreaMSc.BackSpriteBlackFade(false);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(0.5f));

		TapAnimator.gameObject.SetActive(true);

		TapAnimator.Play("Loop_swipe", 0, 0f);

        BManagerSc.TutoManual2();

    }


    /// <summary>
    /// Fakes one drag: touch down, MoveY 320→220, MoveX 160→260, then 260→60, each over 1 s, a 2 s
    /// hold, then release; first_flg picks which captions appear.
    /// </summary>
    IEnumerator SwipDousa(bool first_flg) {
		TapAnimator.gameObject.transform.localPosition = new Vector3(100f, 70f, 0f);
		TapAnimator.gameObject.SetActive(true);

		TapAnimator.Play("Init_swipe", 0, 0f);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(2f));
        if (!first_flg) {
            TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
                () => {
                    TapJumpText.text = "スワイプするとスローモーションになります";
                    TapJumpText.DOFade(1f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
                }
            );
        }

        BManagerSc.PlayerSc.TouchStartFunc(true);
        MoveX = 160;
        MoveY = 320;
        MouseMoveFlg = true;
        // The getter/setter pair tweens the field itself, and Update reads the new value each
        // frame.
        DOTween.To(() => MoveY, num => MoveY = num, (220), 1.0f).SetEase(Ease.Linear).SetUpdate(true);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(1f));

        if (first_flg) {

            TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
                () => {
                    TapJumpText.text = "指を離すと矢印の方向にジャンプします";

                    TapJumpText.DOFade(1f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
                }
            );
        }

        // Starts only after the previous 1 s wait, so at most one tween drives each axis at a
        // time.
        DOTween.To(() => MoveX, num => MoveX = num, (260), 1.0f).SetEase(Ease.Linear).SetUpdate(true);
        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(1f));

        if (!first_flg) {
            TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(
                () => {
                    TapJumpText.text = "スローゲージが無くなると通常速度に戻ります";
                    TapJumpText.DOFade(1f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
                }
            );
        }

        DOTween.To(() => MoveX, num => MoveX = num, (60), 1.0f).SetEase(Ease.Linear).SetUpdate(true);
        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(1f));

        // Extra 2 s hold at MoveX 60 before the finger is lifted.
        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(2f));

        // Clears the flag before TouchEndFunc so Update sends no move after the release.
        MouseMoveFlg = false;
        BManagerSc.PlayerSc.TouchEndFunc(false, false);

        yield return StartCoroutine(TimeUtilsScript.WaitForSecondsIgnoreTimeScale(0.5f));
		TapAnimator.gameObject.SetActive(false);

    }

    /// <summary>
    /// Opens the dark backdrop and instantiates the image prefab under this object. TUTO_END1 shows
    /// image 2+ImageNo and hides the caption, TUTO_END2 shows image 4, and other kinds set no
    /// image.
    /// </summary>
    public void TutoImageDialog() {
        TapOnFlg = true;
        BackImageObj.SetActive(true);
        ViewTutoImageObj = Instantiate(PreStoryTutoImageObj, gameObject.transform);
        if (BManagerSc.TutoKind == EN_TUTORIAL_KIND.TUTO_END1) {
            TapJumpText.DOFade(0f, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
            ViewTutoImageObj.GetComponent<StoryTutoImageScript>().SetTutoImage(2 + ImageNo);
        } else if (BManagerSc.TutoKind == EN_TUTORIAL_KIND.TUTO_END2) {
            ViewTutoImageObj.GetComponent<StoryTutoImageScript>().SetTutoImage(4);
        }
    }

    /// <summary>
    /// Ignored unless a dialog is open. Under TUTO_END1, the first tap destroys image 2, sets
    /// ImageNo 0→1 and shows image 3; the second tap closes the dialog, resets ImageNo and starts
    /// tutorial 2. Under TUTO_END2, one tap closes the dialog.
    /// </summary>
    public void GamenTapOn() {
        if (TapOnFlg) {

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(EN_SE_SYSTEM.SE_PIKO_OK);

            if (BManagerSc.TutoKind == EN_TUTORIAL_KIND.TUTO_END1) {
                if (ImageNo == 0) {
                    if (ViewTutoImageObj != null) {
                        Destroy(ViewTutoImageObj);
                    }
                    ImageNo++;
                    TutoImageDialog();
                } else {
                    if (ViewTutoImageObj != null) {
                        Destroy(ViewTutoImageObj);
                    }
                    TapOnFlg = false;
                    ImageNo = 0;
                    BackImageObj.SetActive(false);
		            Tuto2StartFunc();
                }                
            
            } else if (BManagerSc.TutoKind == EN_TUTORIAL_KIND.TUTO_END2) {
                if (ViewTutoImageObj != null) {
                    Destroy(ViewTutoImageObj);
                }
                TapOnFlg = false;
                ImageNo = 0;
                BackImageObj.SetActive(false);
                TapJumpText.text = "スワイプとタップを使って\n自由に倒してみよう";
		        // Defers TUTO_3 by one frame, so code that reads TutoKind later in this frame
		        // still sees TUTO_END2.
		        StartCoroutine(WaitTuto3Coroutine());
                
            }
        }
    }

    IEnumerator WaitTuto3Coroutine(){

        yield return null;

        BManagerSc.TutoKind = EN_TUTORIAL_KIND.TUTO_3;

    }

}
