using UnityEngine;

/// <summary>
/// A hint that follows a target object at an offset and removes itself when the target is gone, its
/// lifetime ends, or an event fires.
/// </summary>
public class TutorialAboveObject : MonoBehaviour, IEventListener
{

   void Awake()
   {
      myTransform = gameObject.transform;
      // Position it somewhere far away so it doesn't appear on its own
      myTransform.position = new Vector3(1000, 1000, 1000);

      if (objectName.Length != 0)
      {
         // A name set in the inspector overrides any assigned parent; Find returns null if no
         // active object has that name.
         theParent = GameObject.Find(objectName);
      }

      if (dieEvent != EventManager.EType.NONE)
      {
         EventManager.RegisterListener(this, dieEvent);
      }
   }

   // Use this for initialization
   void Start()
   {
      // Throws if no parent was found or assigned by the time Start runs.
      parentTransform = theParent.transform;
   }

   // Update is called once per frame
   void Update()
   {
      // A negative lifetime means the hint lives until its parent or event ends it.
      if (lifeTime > 0)
      {
         lifeTime -= Time.deltaTime;
         if (lifeTime <= 0)
         {
            Destroy(gameObject);
         }
      }
   }

   void LateUpdate()
   {
      // Dies with its target, so hints over destroyed enemies or heads vanish.
      if (theParent == null)
      {
         Destroy(gameObject);
         return;
      }

      // First wait for a delay if there's any
      if (delayAppearance > 0)
      {
         delayAppearance -= Time.deltaTime;
         return;
      }

      // Don't need to locate us in beginning of game because we'll be positioned
      // right away in update. The game always starts a frame and runs some updates
      // before it starts to draw a first frame so this is ok
      myTransform.position = new Vector3(
         parentTransform.position.x + xOffsetFromParent,
         parentTransform.position.y + yOffsetFromParent,
         parentTransform.position.z + zOffsetFromParent);

      if (useScale == true)
      {
         myTransform.localScale = reScale;
      }
   }

   /// <summary>
   /// Listeners must be removed, or the manager would keep calling into a destroyed object.
   /// </summary>
   void OnDestroy()
   {
      if (dieEvent != EventManager.EType.NONE)
      {
         EventManager.UnRegisterListener(this, dieEvent);
      }
   }

   public void AttachToObject(GameObject parentObject)
   {
      // After parenting, position is still set in world space each LateUpdate from the parent's
      // position.
      theParent = parentObject;
      myTransform.parent = parentObject.gameObject.transform;
      parentTransform = myTransform.parent;
   }

   public void EventTriggered(EventManager.EType eventType, object argument)
   {
      if (eventType == dieEvent)
      {
         EventManager.UnRegisterListener(this, eventType);
         Destroy(gameObject);
      }
   }

   public void Die()
   {
      Destroy(gameObject);
   }


   public float xOffsetFromParent;
   public float zOffsetFromParent;
   public bool selfOrientation = true;
   public GameObject theParent;
   public float yOffsetFromParent = 5;
   public float delayAppearance = 0;
   public bool useScale = true;
   public Vector3 reScale = new Vector3(1, 1, 1);
   public EventManager.EType dieEvent = EventManager.EType.NONE;
   public string objectName = "";
   public float lifeTime = -1;

   Transform myTransform;
   Transform parentTransform;


}
