using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [SerializeField] private GameObject _tapLeft;
    [SerializeField] private GameObject _tapRight;

    private void OnEnable()
    {
        GameManager.onCubeListChanged += UpdateArrows;
    }

    private void OnDisable()
    {
        GameManager.onCubeListChanged -= UpdateArrows;
    }

    private void UpdateArrows()
    {
        if(SingletonBehavior<GameManager>.Instance.StackedCubesCount == 0)
        {
            _tapLeft.SetActive(false);
            _tapRight.SetActive(false);

            return;
        }

        if(SingletonBehavior<GameManager>.Instance.CubeCount > 8)
        {
            SingletonBehavior<DataLoader>.Instance.SetBool("TutorialCompleted", true);

            _tapLeft.SetActive(false);
            _tapRight.SetActive(false);

            gameObject.SetActive(false);

            return;
        }

        GameManager.ScreenSide rightSide = SingletonBehavior<GameManager>.Instance.CurrentCubeRightSide;
        if(rightSide == GameManager.ScreenSide.Left)
        {
            _tapLeft.SetActive(true);
            _tapRight.SetActive(false);
        }
        else
        {
            _tapLeft.SetActive(false);
            _tapRight.SetActive(true);
        }
    }

	private void Start()
    {
        _tapLeft.SetActive(false);
        _tapRight.SetActive(false);

        if(SingletonBehavior<DataLoader>.Instance.GetBool("TutorialCompleted", false))
        {
            gameObject.SetActive(false);
        }
	}
}
