/*
 * Popup panel whose open state is the Animator's "IsOpen" bool. While the animator is outside the
 * "Open" state it blocks no raycasts, and once that state's animation is nearly done the panel
 * turns itself off.
 */
using UnityEngine;


public class Popup : MonoBehaviour
{
    private Animator _animator;
    private CanvasGroup _canvasGroup;

    public bool IsOpen
    {
        get { return _animator.GetBool("IsOpen"); }
        set { _animator.SetBool("IsOpen", value); }
    }

    public void Awake()
    {
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();

        RectTransform rectTransform = GetComponent<RectTransform>();

        // Zero offsets make the panel fill its anchor rectangle exactly.
        rectTransform.offsetMax = rectTransform.offsetMin = new Vector2(0, 0);
    }

    public void Update()
    {
        if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
        {
            _canvasGroup.blocksRaycasts = false;
            // Deactivating stops Update, so this check runs again only after the object is set
            // active, as ShowPopup does.
            if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f)
            {
                _canvasGroup.interactable = false;
                gameObject.SetActive(false);
            }
        }
        else
        {
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
        }
    }

}
