/// <summary>
/// Holds one reference-type object in a single public serializable field.
/// </summary>
[System.Serializable]
public class JsonObjectWrapper<T> where T: class {
    public T rootObject;
}
