/*
 * Interface for a JSON value that is at once a list, a collection, a dictionary and an ordered
 * dictionary. It offers Is* checks and a typed getter and setter for each kind, plus SetJsonType
 * to change the kind. ToJson serializes either to a string or into a given JsonWriter. The
 * WrapperFactory delegate declared alongside takes no arguments and returns a new IJsonWrapper.
 */
using System.Collections;
using System.Collections.Specialized;

namespace LitJson
{
    public interface IJsonWrapper : IList, ICollection, IEnumerable,
                                    IDictionary, IOrderedDictionary
    {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean ();
        double GetDouble ();
        int GetInt ();
        JsonType GetJsonType ();
        long GetLong ();
        string GetString ();

        void SetBoolean (bool val);
        void SetDouble (double val);
        void SetInt (int val);
        void SetJsonType (JsonType type);
        void SetLong (long val);
        void SetString (string val);

        string ToJson ();
        void ToJson (JsonWriter writer);
    }

    public delegate IJsonWrapper WrapperFactory ();
}
