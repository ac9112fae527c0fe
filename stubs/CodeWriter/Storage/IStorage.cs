// Stand-in for the framework's CodeWriter.Storage.IStorage (plain replacement): key/value
// storage; values are readable right after Set and written durably on Save.
namespace CodeWriter.Storage
{
    public interface IStorage
    {
        bool HasKey(string key);
        int GetInt(string key, int defaultValue);
        void SetInt(string key, int value);
        float GetFloat(string key, float defaultValue);
        void SetFloat(string key, float value);
        string GetString(string key);
        string GetString(string key, string defaultValue);
        void SetString(string key, string value);
        void DeleteAll();
        void Save();
    }
}
