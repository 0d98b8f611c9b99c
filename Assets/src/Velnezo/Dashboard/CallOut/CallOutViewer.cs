/*
 * Shows the number of started levels reported by CallOutController. While that number is positive,
 * it repeats a pulse animation with a three-second pause between runs. The count text stays in
 * step through the controller's event. The centre image widens with the number of digits, and the
 * side images move outward to frame it. Each finished pulse schedules the next through a
 * coroutine; stopping removes the completion handler, so completion no longer queues a new round.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnezo.StandAloneGames;

namespace Velnezo.Dashboard.CallOut
{
    public class CallOutViewer : MonoBehaviour
    {
        private const int DELAY_BETWEEN_ANIMATIONS = 3;
        private const int DEFAULT_WIDTH_OF_CENTER_IMAGE = 2;
        private const int DEFAULT_POSITION_OF_BORDER_IMAGE = 18;
        private const int DEFAULT_K_OF_IMAGES_POSITIONS = 20;

        [SerializeField]
        private Text levelCountText;
        [SerializeField]
        private RectTransform centerImage;
        [SerializeField]
        private RectTransform leftImage;
        [SerializeField]
        private RectTransform rightImage;
        [SerializeField]
        private GameObject objectToHide;

        private Velnezo.StandAloneGames.Scaler scaler;

        private int currentCenterWidth;

        /// <summary>
        /// The scale dips to 0.5, overshoots to 2, settles at 1, gives a small 1.15 bounce and ends
        /// at 1 at time 1.25.
        /// </summary>
        readonly Keyframe[] scaleFrames = new Keyframe[]
        {
            new Keyframe(0f, 1f),
            new Keyframe(0.25f, 0.5f),
            new Keyframe(0.8f, 2f, 0f, 0f),
            new Keyframe(0.95f, 1f, 0f, 0f),
            new Keyframe(1.10f, 1.15f, 0f, 0f),
            new Keyframe(1.25f, 1f, 0f, 0f)
        };

        private void Awake()
        {
            scaler = GetComponent<Scaler>();
            // Subscribed in Awake and removed only in OnDestroy, so the count keeps updating while
            // the badge is disabled.
            CallOutController.Instance.LevelCountChanged += OnLevelCountChanged;
        }

        private void OnEnable()
        {
            int count = CallOutController.Instance.LevelStartedCount;

            // A zero count hides the badge body and starts no animation.
            if (count > 0)
            {
                objectToHide.SetActive(true);
                SetLevelCount(count);
                StartAnimationLoop();
            }
            else
            {
                objectToHide.SetActive(false);
            }
        }

        private void OnDisable()
        {
            StopAnimationLoop();
        }

        private void OnDestroy()
        {
            CallOutController.Instance.LevelCountChanged -= OnLevelCountChanged;
        }

        public void SetLevelCount(int count)
        {
            // Hides the badge body when the count is zero and shows it otherwise.
            objectToHide.SetActive(!(count == 0));

            levelCountText.text = count.ToString();
            ManageImagesSizeByCount(count);
        }

        public void StartAnimationLoop()
        {
            // Removing before adding avoids a doubled completion handler when the loop is
            // restarted.
            scaler.ScaleCompleted -= OnScaleFinished;
            scaler.ScaleCompleted += OnScaleFinished;

            scaler.StartScale(scaleFrames);
        }

        public void StopAnimationLoop()
        {
            scaler.ScaleCompleted -= OnScaleFinished;

            scaler.StopScale();
        }

        private void OnLevelCountChanged(int count)
        {
            SetLevelCount(count);
        }

        private void OnScaleFinished()
        {
            // Stops any pending delay so that only one restart is queued at a time.
            StopAllCoroutines();

            StartCoroutine(PlayDelaydAction(StartAnimationLoop, DELAY_BETWEEN_ANIMATIONS));
        }

        /// <summary>
        /// Waits the given number of seconds, then runs the action.
        /// </summary>
        private System.Collections.IEnumerator PlayDelaydAction(System.Action toDoAction, float secondsToWait)
        {
            yield return new WaitForSeconds(secondsToWait);

            toDoAction.InvokeSelf();
        }

        private void ManageImagesSizeByCount(int count)
        {
            int digitCapacity = GetDigit(count);

            // The width must be set first because the border positions read currentCenterWidth.
            SetWidthOfCenterImage(digitCapacity);
            SetBorderImagesPositions();
        }

        private void SetWidthOfCenterImage(int digit)
        {
            // Width is 20 per extra digit plus 2 per digit: one digit gives 2, and three digits
            // give 20·2 + 2·3 = 46.
            currentCenterWidth = DEFAULT_K_OF_IMAGES_POSITIONS * (digit - 1) + DEFAULT_WIDTH_OF_CENTER_IMAGE * (digit);
            
            centerImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, currentCenterWidth);
        }

        private void SetBorderImagesPositions()
        {
            // Each side image sits 18 from the centre plus half the extra width: a width of 46
            // gives 18 + 44/2 = 40, mirrored left and right.
            int currentPosition = DEFAULT_POSITION_OF_BORDER_IMAGE + (currentCenterWidth - DEFAULT_WIDTH_OF_CENTER_IMAGE) / 2;

            rightImage.anchoredPosition = new Vector2(currentPosition, 0);
            leftImage.anchoredPosition = new Vector2(-currentPosition, 0);
        }

        private int GetDigit(int count)
        {
            // Counts the decimal digits of the magnitude: 0 and 9 give 1, 10 gives 2, and -4321
            // gives 4.
            int number = Mathf.Abs(count);
            int digit = 1;
            while (number >= 10)
            {
                number /= 10;
                digit++;
            }

            return digit;
        }
    }
}
