using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;
using UnityEngine;

/// <summary>
/// Shows a card in the news popup: animals play an animation, and every other card type shows a
/// still image.
/// </summary>
public class GameEntityPreview : MonoBehaviour
{
    public enum PreviewType { Animation, Image }
    AnimationRepository animationRepositiory;
    AnimationSetInstance animationSet;
    ICard card;
    ICardManager cardManager;
    bool init = true;
    PreviewType previewType;
    bool ready;
    SpriteRenderer spriteRenderer;
    IServiceLocator serviceLocator;


    /// <summary>
    /// Initialize runs first, because this can be called before Start.
    /// </summary>
    public void SetData(int cardId)
    {
        Initialize();

        card = cardManager.GetCard(cardId);
        previewType = card.type == CardType.Animal ? PreviewType.Animation : PreviewType.Image;

        if (previewType == PreviewType.Image)
        {
            // A still preview uses the first frame, named after the card with "_1" added; if it is
            // missing, the previous sprite stays.
            if (animationRepositiory.HasImage(card.name + "_1"))
            {
                spriteRenderer.sprite = animationRepositiory.GetImage(card.name + "_1").Sprite;
            }
            else
            {
                Debug.LogWarning("Preview not found: " + card.name + "_1");
            }
        }
        else
        {
            animationSet = animationRepositiory.GetSetInstance(card.name);
        }

        // The base position and scale (100) are adjusted by values from the card's definition.
        // Both values must be set per card.
        spriteRenderer.transform.localPosition = new Vector3(-380, 220f, 0f) + (Vector3)serviceLocator.GetService<IFactoryManager>().
            GetGameObjectDefinition(card.name, card.type).NewsOffset;

        spriteRenderer.transform.localScale = new Vector3(100f, 100f, 100f) * serviceLocator.GetService<IFactoryManager>().
            GetGameObjectDefinition(card.name, card.type).NewsScale;
       
                                
        // Update only animates once ready is set, so no frame is drawn before the set is loaded.
        ready = true;
    }

    // Initialization can't be done in the Awake method cause this component is
    // never disabled once it is started. Starting ad disabling is central source
    // of problems because: starting can occure later than awake or data is already
    // initialized when SetData was called. This is an acceptable bandaidsolution
    // till a better approach comes up.
    void Initialize()
    {
        // The init flag makes this run only once, whether Start or SetData comes first.
        if (init)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            serviceLocator = ServiceLocator.Instance;
            cardManager = serviceLocator.GetService<ICardManager>();
            animationRepositiory = serviceLocator.GetService<AnimationRepository>();
            init = false;
        }
    }


    void OnDisable()
    {
        // After the object is disabled, a new SetData call is needed before animation resumes.
        ready = false;
    }


    void Start()
    {
        Initialize();
    }


    void Update()
    {
        if (previewType == PreviewType.Animation && ready)
        {
            animationSet.Advance(Time.deltaTime);
            spriteRenderer.sprite = animationSet.Sprite;
        }
    }
}
