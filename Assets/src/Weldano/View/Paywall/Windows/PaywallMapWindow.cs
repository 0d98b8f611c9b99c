/*
 * Keeps a paywall panel on the map within a segment. Init computes the horizontal travel range and
 * lays fader tiles across the segment, and LateUpdate makes the movable part follow the camera
 * inside that range. Once any purchase exists, the window deactivates itself, either at Start or
 * when the purchase manager reports a completed purchase.
 */
using UnityEngine;

namespace Weldano.View.Paywall.Windows
{
	public class PaywallMapWindow : MonoBehaviour
	{
		private Transform cachedObjectTransform;
		[SerializeField]
		private Transform moveablePartTransform;
		[SerializeField]
		private Transform faderLeftTransform;
		[SerializeField]
		private Transform faderRightTransform;
		[SerializeField]
		private Transform faderCenterTransform;
		private string videoPath;
		/// <summary>
		/// Margin between each segment edge and the range the movable part may travel.
		/// </summary>
		private const int PAYWALL_ICON_OFFSET = 450;
		private float minXposition;
		private float maxXposition;
		private float clampedXPosition;
		private int faderSideWidth;
		private RectTransform rectTransform;
		


		public Chapter CurrentChapter { get; set; }


		/// <summary>
		/// Reads minXposition, which only Init sets, so the part starts at the segment's left limit
		/// only if Init ran before Start; otherwise it starts at x 0.
		/// </summary>
		public void Start()
		{
            cachedObjectTransform = moveablePartTransform;
		    cachedObjectTransform.position = new Vector3(minXposition, 100, 2f);
			// Side width is the left fader's x scale truncated to an int; Init reads it again in
			// case Init runs before Start.
			faderSideWidth = (int)faderLeftTransform.localScale.x;
			
			if (GameModel.PaywallInfo.HasAnyPurchase)
			{
				this.gameObject.SetActive(false);
				return;
			}

			Holder.purchaseManager.purchaseComplete += OnChapterPurchased;
		    
			
		}

		/// <summary>
		/// Follows the camera's x, clamped to the range, while keeping y and z. Example: a segment
		/// from 1000 to 5000 gives a range of 1450 to 4550, so a camera at 900 puts the part at
		/// 1450.
		/// </summary>
		private void LateUpdate()
		{
			clampedXPosition = Mathf.Clamp(SwipeCamera.Instance.gameObject.transform.position.x, minXposition, maxXposition);
			if(clampedXPosition >= minXposition && clampedXPosition <= maxXposition)
			{
				cachedObjectTransform.position = new Vector3(clampedXPosition, cachedObjectTransform.position.y, cachedObjectTransform.position.z);
			}
		}

		public void Init(PaywallSegment segment)
		{
			faderSideWidth = (int)faderLeftTransform.localScale.x;
			minXposition = segment.segmentStart + PAYWALL_ICON_OFFSET;
			maxXposition = segment.segmentEnd - PAYWALL_ICON_OFFSET;
			GenerateFaderWithCollider(segment.segmentEnd - segment.segmentStart);
		}

		/// <summary>
		/// Places the side faders at the segment edges and covers the middle with copies of the
		/// center tile, each 5000 wide, plus one remainder tile; if at most 5000 is left after
		/// subtracting one side width, the single center tile is used instead. Example: size 12000
		/// with side width 100 leaves 11900, giving full tiles at x -3400 and 1600 and a 1900-wide
		/// tile at x 5050. An exact multiple of 5000 leaves a zero-width last tile. The template
		/// tile is hidden once copies exist.
		/// </summary>
		private void GenerateFaderWithCollider(int size)
		{
			var partsCount = 0;
			var lastElementWidth = 0f;

			faderLeftTransform.position = new Vector3(this.transform.position.x - size/2f + faderSideWidth/2f, 0, 20);
			faderRightTransform.transform.position = new Vector3(this.transform.position.x + size/2f + faderSideWidth/2f, 0, 20);
			size -= faderSideWidth;

			if (size > 5000)
			{
				partsCount = size / 5000;
				lastElementWidth = size - partsCount * 5000;
			}

			if (partsCount > 0)
			{
				float uaa = 0;
				for (int i = 0; i < partsCount; i++)
				{
					var newFaderCollider = (GameObject)Instantiate(faderCenterTransform.gameObject);
					newFaderCollider.transform.SetParent(faderCenterTransform.parent);
					newFaderCollider.transform.localScale = new Vector3(5000, 768, 1);
					newFaderCollider.transform.localPosition = new Vector3((5000 * (i + 1) - size) / 2f + faderSideWidth/2f + uaa, 0, 20);
					uaa += 2500f;
				}
				uaa += faderSideWidth/2f;
				var lastFaderElement = (GameObject)Instantiate(faderCenterTransform.gameObject);
				lastFaderElement.transform.SetParent(faderCenterTransform.parent);
				lastFaderElement.transform.localScale = new Vector3(lastElementWidth, 768, 1);
				lastFaderElement.transform.localPosition = new Vector3(uaa - faderSideWidth/2f + faderSideWidth/2f, 0, 20);
				faderCenterTransform.gameObject.SetActive(false);
			}
			else
			{
                faderLeftTransform.position = new Vector3(this.transform.position.x - size / 2f, 0, 20);
                faderRightTransform.transform.position = new Vector3(this.transform.position.x + size / 2f + faderSideWidth, 0, 20);
				faderCenterTransform.localScale = new Vector3(size - faderSideWidth + faderSideWidth, 768, 1);
				faderCenterTransform.localPosition = new Vector3(0 + faderSideWidth/2f, 0, 20);
			}
		}

		/// <summary>
		/// Unsubscribes before deactivating; OnDestroy removes the handler again, which does
		/// nothing for a C# event.
		/// </summary>
		private void OnChapterPurchased()
		{
			if (GameModel.PaywallInfo.HasAnyPurchase)
			{
				Holder.purchaseManager.purchaseComplete -= OnChapterPurchased;
				this.gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			Holder.purchaseManager.purchaseComplete -= OnChapterPurchased;
		}
	}
}
