/*
 * Chooser panel whose three buttons pass 1, 2 or 3 to BreedingTaskManager.StartBreedingTask. Show
 * only toggles the GameObject, and OnClose and Setup do nothing, so the panel keeps no task state.
 */
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications;

public class ChooseBreedingTaskViewModel : MonoBehaviour, IBreedingTaskViewModel
{
    public UILabel TitleLabel;
    
    public void OnClick1()
    {
        ServiceLocator.Instance.GetService<BreedingTaskManager>()
                      .StartBreedingTask(1);
    }

    public void OnClick2()
    {
        ServiceLocator.Instance.GetService<BreedingTaskManager>()
                      .StartBreedingTask(2);
    }

    public void OnClick3()
    {
        ServiceLocator.Instance.GetService<BreedingTaskManager>()
                      .StartBreedingTask(3);
    }

    public void OnClose()
    {
    }

    public void Setup(VOBreedingTask task = null)
    {
    }

    public void Show(bool show)
    {
        this.gameObject.SetActive(show);
    }
}
