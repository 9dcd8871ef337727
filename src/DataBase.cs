/*
 * Scene singleton that holds the game's MetagameConfig and the location preview sprites. The first
 * instance to run Awake registers itself as Instance and initializes the config. The static
 * MetagameConfig property reads through that instance, so it is only usable after Awake. Helper
 * methods write the config out as compressed JSON and remove a product from it.
 */
using UnityEngine;
using System.IO;

public class DataBase : MonoBehaviour
{
    public Sprite[] LocationsPreview;
	public MetagameConfig MetagameConfig_;

    public static DataBase Instance;

    #region Public functions

    /// <summary>
    /// Linear search by sprite name that returns the first match, or null when no sprite has that
    /// name.
    /// </summary>
    public Sprite GetLocationPreview(string id)
    {
        for (int i = 0; i < LocationsPreview.Length; i++)
        {
            if (LocationsPreview[i].name == id)
            {
                return LocationsPreview[i];
            }
        }
        return null;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Throws a NullReferenceException if read while Instance is still null, that is, before any
    /// DataBase has run Awake.
    /// </summary>
    public static MetagameConfig MetagameConfig => Instance.MetagameConfig_;

    #endregion

    #region Unity functions

    private void Awake()
	{
        // A second DataBase only logs an error and returns, so the first instance stays registered
        // and the config is not initialized twice.
        if (Instance != null)
        {
            Debug.LogError("DataBase::Instance is not null");
            return;
        }
        Instance = this;

        // Единая конфигурация
        MetagameConfig.Initialize();
    }

    #endregion

	#region Public functions

	public string Validate()
	{
		string validateResult = string.Empty;
		
		if (validateResult == string.Empty)
		{
			validateResult = "Success!";
		}
		
		return validateResult;
	}

	// Сохранить в Json
	public void SaveToJson()
	{
        // The JSON text is compressed before writing, so the file on disk is the output of
        // Zip.CompressToString rather than plain JSON, and each call overwrites it.
        string json = JsonUtility.ToJson(MetagameConfig_);
        string compressed = Zip.CompressToString(json);
        string path = Application.dataPath + "/Config/Config.json";
        Debug.Log(path);
        File.WriteAllText(path, compressed);
    }

    /// <summary>
    /// Copies every product except the one at index into an array one shorter, keeping their order;
    /// with four products and index 1, the result holds the old entries 0, 2 and 3. The index must
    /// lie in 0..Length-1, or the copy runs past the end of the new array.
    /// </summary>
    public void RemoveProduct(int index)
    {
        var newProducts = new ProductConfig[MetagameConfig_.Products.Length - 1];
        int newIndex = 0;
        for (int i = 0; i < MetagameConfig_.Products.Length; i++)
        {
            if (i == index)
            {
                continue;
            }
            newProducts[newIndex] = MetagameConfig_.Products[i];
            ++newIndex;
        }
        MetagameConfig_.Products = newProducts;
    }

    #endregion
}
