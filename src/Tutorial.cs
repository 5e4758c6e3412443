/*
 * Shows a tap hint on the side that matches the current cube, each time the game's cube list
 * changes. Hints stay hidden while no cubes are stacked. Once the cube count passes 8, the
 * tutorial is saved as completed and disabled, so Start hides it on later runs.
 */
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
        if(GameManager.Instance.StackedCubesCount == 0)
        {
            _tapLeft.SetActive(false);
            _tapRight.SetActive(false);

            return;
        }

        // With 9 or more cubes, the flag is saved before the object disables itself, and OnDisable
        // then removes the handler.
        if(GameManager.Instance.CubeCount > 8)
        {
            DataLoader.Instance.SetBool("TutorialCompleted", true);

            _tapLeft.SetActive(false);
            _tapRight.SetActive(false);

            gameObject.SetActive(false);

            return;
        }

        GameManager.ScreenSide rightSide = GameManager.Instance.CurrentCubeRightSide;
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

        if(DataLoader.Instance.GetBool("TutorialCompleted", false))
        {
            gameObject.SetActive(false);
        }
	}
}
