// A stand-in for the Unity engine: objects, components and their life cycle, as far as the game's
// scripts and the example call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool itsDestroyed;

        public virtual string name { get; set; }

        internal virtual bool isGone => itsDestroyed;

        /// <summary>
        /// A destroyed object tests false, as under the engine.
        /// </summary>
        public static implicit operator bool(Object theObject) => theObject is not null && !theObject.isGone;

        /// <summary>
        /// Destruction happens at once in this stub, so the object tests false straight after the
        /// call, unlike Unity, which defers destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object theObject)
        {
            if (theObject) theObject.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            itsDestroyed = true;
        }

        public static GameObject Instantiate(GameObject theOriginal, Vector3 thePosition, Quaternion theRotation)
        {
            return Clone(theOriginal, null, thePosition);
        }

        /// <summary>
        /// The copy is put at the original's world position, whatever the new parent; Unity by
        /// default keeps the original's position relative to the new parent instead.
        /// </summary>
        public static GameObject Instantiate(GameObject theOriginal, Transform theParent)
        {
            return Clone(theOriginal, theParent, theOriginal.transform.position);
        }

        /// <summary>
        /// Copies the object with its children, their components and their serialized fields; a
        /// reference into the copied tree points at its copy. The copy keeps the original's own
        /// active flag, and wakes only once its fields are set.
        /// </summary>
        static GameObject Clone(GameObject theOriginal, Transform theParent, Vector3 thePosition)
        {
            var theMap = new Dictionary<Object, Object>();
            var theClone = CopyTree(theOriginal, null, theMap);
            foreach (var (theSource, theTarget) in theMap)
            {
                if (theSource is Component theComponent && theSource is not Transform) CopyFields(theComponent, theTarget, theMap);
            }
            theClone.transform.parent = theParent;
            theClone.transform.position = thePosition;
            theClone.SetActive(theOriginal.activeSelf);
            return theClone;
        }

        static GameObject CopyTree(GameObject theSource, Transform theParent, Dictionary<Object, Object> theMap)
        {
            var theTarget = new GameObject(theSource.name);
            theTarget.itsActiveSelf = theParent != null && theSource.activeSelf;
            theTarget.transform.itsParent = theParent;
            theParent?.itsChildren.Add(theTarget.transform);
            theTarget.transform.itsLocalPosition = theSource.transform.itsLocalPosition;
            theMap[theSource] = theTarget;
            theMap[theSource.transform] = theTarget.transform;
            foreach (var theComponent in theSource.itsComponents)
            {
                if (theComponent is not Transform) theMap[theComponent] = theTarget.Attach((Component)Activator.CreateInstance(theComponent.GetType()));
            }
            foreach (Transform theChild in theSource.transform) CopyTree(theChild.gameObject, theTarget.transform, theMap);
            return theTarget;
        }

        static void CopyFields(Object theSource, Object theTarget, Dictionary<Object, Object> theMap)
        {
            for (var theType = theSource.GetType(); theType != typeof(Component); theType = theType.BaseType)
            {
                if (theType == typeof(MonoBehaviour)) continue;
                foreach (var theField in theType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The engine's own components copy all their state; the game's copy what the
                    // engine would serialize.
                    if (theType.Assembly != typeof(Object).Assembly && !theField.IsPublic && !theField.IsDefined(typeof(SerializeField))) continue;
                    var theValue = theField.GetValue(theSource);
                    if (theValue is Object theObject && theMap.TryGetValue(theObject, out var theCopy)) theValue = theCopy;
                    // A list, array or other reference field is shared between original and copy
                    // here, unlike Unity, whose Instantiate gives the copy its own serialized
                    // contents.
                    theField.SetValue(theTarget, theValue);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> itsComponents = new();
        internal bool itsActiveSelf = true;

        public GameObject(string theName)
        {
            name = theName;
            Attach(new Transform());
        }

        public Transform transform => (Transform)itsComponents[0];

        public bool activeSelf => itsActiveSelf;

        public bool activeInHierarchy => itsActiveSelf && !itsDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activation wakes what becomes active in the hierarchy; deactivation stops its coroutines.
        /// </summary>
        public void SetActive(bool theValue)
        {
            var theWasActive = activeInHierarchy;
            itsActiveSelf = theValue;
            if (!theWasActive && activeInHierarchy) Wake(this);
            else if (theWasActive && !theValue) Engine.StopInactive();
        }

        static void Wake(GameObject theObject)
        {
            foreach (var theComponent in theObject.itsComponents.ToArray())
            {
                if (!theObject.activeInHierarchy) return;
                (theComponent as MonoBehaviour)?.Wake();
            }
            foreach (Transform theChild in theObject.transform)
            {
                if (theChild.gameObject.activeInHierarchy) Wake(theChild.gameObject);
            }
        }

        internal Component Attach(Component theComponent)
        {
            theComponent.itsGameObject = this;
            itsComponents.Add(theComponent);
            Engine.itsComponents.Add(theComponent);
            return theComponent;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var theComponent = (T)Attach(new T());
            if (activeInHierarchy) (theComponent as MonoBehaviour)?.Wake();
            return theComponent;
        }

        public T GetComponent<T>()
        {
            foreach (var theComponent in itsComponents)
            {
                if (theComponent is T theResult) return theResult;
            }
            return default;
        }

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string theName)
        {
            // A name with slashes finds nothing here, unlike Unity, where GameObject.Find reads it
            // as a path through the hierarchy.
            foreach (var theComponent in Engine.itsComponents)
            {
                if (theComponent is Transform && theComponent.name == theName && theComponent.gameObject.activeInHierarchy) return theComponent.gameObject;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            foreach (Transform theChild in transform) theChild.gameObject.DestroyNow();
            itsDestroyed = true;
            foreach (var theComponent in itsComponents) Engine.itsComponents.Remove(theComponent);
            transform.parent?.itsChildren.Remove(transform);
            Engine.StopInactive();
        }
    }

    public class Component : Object
    {
        internal GameObject itsGameObject;

        public GameObject gameObject => itsGameObject;

        public Transform transform => itsGameObject.transform;

        public override string name { get => itsGameObject.name; set => itsGameObject.name = value; }

        internal override bool isGone => itsDestroyed || itsGameObject.itsDestroyed;

        public T GetComponent<T>()
        {
            return itsGameObject.GetComponent<T>();
        }

        public void SendMessage(string theMethod, object theValue = null)
        {
            Engine.Deliver(itsGameObject, theMethod, theValue, false, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Calls the method on this object and all its children.
        /// </summary>
        public void BroadcastMessage(string theMethod, SendMessageOptions theOptions)
        {
            Engine.Deliver(itsGameObject, theMethod, null, true, theOptions);
        }

        internal override void DestroyNow()
        {
            itsDestroyed = true;
            itsGameObject.itsComponents.Remove(this);
            Engine.itsComponents.Remove(this);
            Engine.StopInactive();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform itsParent;
        internal readonly List<Transform> itsChildren = new();
        internal Vector3 itsLocalPosition;

        public Vector3 position
        {
            // Only the parents' positions add up; Unity would also apply their rotation and scale.
            get => itsParent == null ? itsLocalPosition : itsParent.position + itsLocalPosition;
            set => itsLocalPosition = itsParent == null ? value : value - itsParent.position;
        }

        /// <summary>
        /// A new parent keeps the object where it stands; from then on it follows the parent.
        /// </summary>
        public Transform parent
        {
            get => itsParent;
            set
            {
                var thePosition = position;
                itsParent?.itsChildren.Remove(this);
                itsParent = value;
                itsParent?.itsChildren.Add(this);
                position = thePosition;
            }
        }

        /// <summary>
        /// A direct child by name, inactive ones included.
        /// </summary>
        public Transform Find(string theName)
        {
            // Matches the whole name only; Unity's Transform.Find also accepts a slash-separated
            // path to a deeper child.
            return itsChildren.Find(theChild => theChild.name == theName);
        }

        public IEnumerator GetEnumerator()
        {
            return itsChildren.ToArray().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled => enabled && !isGone && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool itsAwake;
        internal bool itsStarted;

        /// <summary>
        /// Awake the first time, then OnEnable.
        /// </summary>
        internal void Wake()
        {
            if (!itsAwake && !isGone)
            {
                itsAwake = true;
                Engine.Call(this, "Awake", null);
            }
            if (enabled && !isGone) Engine.Call(this, "OnEnable", null);
        }

        public static void print(object theMessage)
        {
            // Writes to standard error, unlike Unity, where print logs through Debug.Log to the
            // console.
            Console.Error.WriteLine(theMessage);
        }

        public void StartCoroutine(IEnumerator theRoutine)
        {
            Engine.StartRoutine(this, theRoutine);
        }

        public void StartCoroutine(string theMethod, object theValue = null)
        {
            Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, theMethod, theValue), theMethod);
        }

        public void StopCoroutine(string theMethod)
        {
            Engine.StopRoutines(theOwner => theOwner == this, theMethod);
        }

        public void StopAllCoroutines()
        {
            Engine.StopRoutines(theOwner => theOwner == this);
        }

        public void Invoke(string theMethod, float theDelay)
        {
            Engine.itsInvokes.Add((this, theMethod, Engine.itsTime + theDelay));
        }
    }
}
