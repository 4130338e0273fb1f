using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 
/// Attach to each group and playoff stage in overview panel (MainPanelContent)
/// Manage scrolls behavior when tapped on arrow or slide left/right
/// 
/// </summary>
public class WCPlayOffScroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
	[SerializeField]
	private RectTransform content;

	[SerializeField]
	private ScrollRect scroll;

	private float scrollVelocity;
	[SerializeField]
	private float smoothTime = 0.1f;
	private float targetValue;
	private bool isDragging;
	private float step;

	public void OnBeginDrag (PointerEventData eventData)
	{
		isDragging = true;
	}

    // Swipe to left / right scrolls by one step.
    public void OnEndDrag(PointerEventData data)
    {
        isDragging = false;
        // Drags with less than 100 pixels of horizontal travel change nothing. Update then eases
        // back to the current target.
        if (Mathf.Abs((data.position - data.pressPosition).x) > 100)
        {
            var dragVector = (data.position - data.pressPosition).normalized;
            DragDirection dragDirection = GetDragDirection(dragVector);

            if (dragDirection == DragDirection.Left)
            {
                // The limit of 1.1 lets rounding in step reach the last stop. For example, 6
                // children give step 0.2, and 5 additions can land just above 1.0.
                if (targetValue + step <= 1.1f)
                {
                    targetValue = targetValue + step;

                    // The stop at index childCount - 2 is skipped in both directions, matching the
                    // element that MoveTo leaves out.
                    if (Mathf.Approximately(targetValue, step * (content.childCount - 2)))
                    {
                        targetValue = targetValue + step;
                    }
                }
            }

            else if (dragDirection == DragDirection.Right)
            {
                if (targetValue - step >= 0)
                {
                    targetValue = targetValue - step;

                    if (Mathf.Approximately(targetValue, step * (content.childCount - 2)))
                    {
                        targetValue = targetValue - step;
                    }
                }
            }
        }
    }

   
	private DragDirection GetDragDirection(Vector3 dragVector)
	{
		// A positive x means the finger moved right. That reveals earlier content, so targetValue
		// decreases.
		return (dragVector.x > 0) ? DragDirection.Right : DragDirection.Left;
    }

    private enum DragDirection
    {
        Right = 0,
        Left = 1
    }

    void Update ()
    {
        // Make smooth sliding
        if (!isDragging)
        {
            // SmoothDamp eases toward targetValue each frame, and scrollVelocity carries the speed
            // between frames. Skipping it while dragging lets ScrollRect follow the finger.
            scroll.horizontalNormalizedPosition = Mathf.SmoothDamp(scroll.horizontalNormalizedPosition, targetValue, ref scrollVelocity, smoothTime);
        }
    }

    // Called by group and playoff selection buttons. scroll to specific part with the help of id
    public void MoveTo (int index)
    {
        // Normalized stops are spaced evenly. For example, 5 children give step 0.25 and stops at
        // 0, 0.25, 0.5, 0.75 and 1.
        step = 1f / (content.childCount - 1);
        // REMOVE THE LAST ELEMENT
        if (MainRoot.Instance.userConfig.wcStage > 6)
        {
            // When wcStage is above 6, index 3 maps to the last child. Otherwise every positive
            // index moves down one, so child childCount - 2 is never reached from here.
            if (index == 3)
            {
                index = content.childCount - 1;
            }
        }

        // too many 
        else if (index > 0)
        {
            index--;
        }

        targetValue = index * step;
        // The position is set directly so the view jumps with no animation. Update then holds it
        // at targetValue.
        scroll.horizontalNormalizedPosition = targetValue;
    }
}
