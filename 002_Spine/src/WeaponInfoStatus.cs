/*
 * Shows a short-lived weapon status marker (empty, reload, overheat) that follows a given object.
 * Each type has one lazily instantiated copy, kept in a static field and reused.
 * ActivateInfoOnObject fetches that copy and calls Activate, and Update hides it again once
 * lifeTime has passed.
 */
using UnityEngine;

public class WeaponInfoStatus : MonoBehaviour
{
   public enum EInfoType
   {
      EMPTY,
      RELOAD,
      OVERHEAT
   }
   public float lifeTime = 1.5f;
   public Vector3 offsetFromParent = Vector3.zero;

   static GameObject emptyInfo = null;
   static GameObject reloadInfo = null;
   static GameObject overheatInfo = null;

   static GameObject GetInfo(EInfoType infoType)
   {
      if (infoType == EInfoType.EMPTY)
      {
         // A destroyed instance compares equal to null in Unity, so it is recreated on next use.
         if (emptyInfo == null)
         {
            GameObject info = ResourceManager.get_resource("prefabs/tutorials/wep_empty", ResType.prefab) as GameObject;
            emptyInfo = Instantiate(info);
         }
         return emptyInfo;
      }
      else if (infoType == EInfoType.RELOAD)
      {
         if (reloadInfo == null)
         {
            GameObject info = ResourceManager.get_resource("prefabs/tutorials/wep_reload", ResType.prefab) as GameObject;
            reloadInfo = Instantiate(info);
         }
         return reloadInfo;
      }
      else if (infoType == EInfoType.OVERHEAT)
      {
         if (overheatInfo == null)
         {
            GameObject info = ResourceManager.get_resource("prefabs/tutorials/wep_overheat", ResType.prefab) as GameObject;
            overheatInfo = Instantiate(info);
         }
         return overheatInfo;
      }

      return null;
   }

   public static void ActivateInfoOnObject(EInfoType infoType, GameObject attachTo)
   {
      GameObject info = GetInfo(infoType);
      WeaponInfoStatus wInfo = info.GetComponent<WeaponInfoStatus>();

      // Activating a marker that is already showing moves it to the new object and restarts its
      // timer.
      wInfo.Activate(attachTo);
   }

   void Awake()
   {
      myTransform = gameObject.transform;
      // A fresh copy starts hidden and disabled, so nothing shows until Activate.
      gameObject.SetActiveRecursively(false);
      this.enabled = false;
   }

   void Update()
   {
      age += Time.deltaTime;
      if (age >= lifeTime)
      {
         // Deactivate clears the parent first, so the follow step below is skipped in that frame.
         Deactivate();
      }

      if (theParent != null)
      {
         // Follows the parent's world position plus offsetFromParent, without being parented to
         // it.
         myTransform.position = new Vector3(
         parentTransform.position.x + offsetFromParent.x,
         parentTransform.position.y + offsetFromParent.y,
         parentTransform.position.z + offsetFromParent.z);
      }
   }

   void Deactivate()
   {
      gameObject.SetActiveRecursively(false);
      this.enabled = false;
      theParent = null;
      parentTransform = null;
   }

   public void Activate(GameObject parent)
   {
      theParent = parent;
      parentTransform = theParent.transform;
      gameObject.SetActiveRecursively(true);
      this.enabled = true;

      age = 0;
   }


   float age;
   GameObject theParent;
   Transform myTransform;
   Transform parentTransform;
}
