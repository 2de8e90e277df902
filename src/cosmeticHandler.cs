/*
 * Loads saved board material, equipped cosmetics, owned items and money from PlayerPrefs when the
 * scene starts, and applies them to the scene objects. UI calls then toggle cosmetics or swap the
 * board material, and each change is written back. activeCosmetics has one slot per cosmetic type,
 * holding the index of the equipped cosmetic or -1 for none. Lists are stored as comma-joined
 * integers, and the default for each key is the current array joined the same way, so a first run
 * parses its own defaults. forShow marks every item owned and skips loading ownership and saving
 * the board index.
 */
using UnityEngine;
using UnityEngine.UI;

public class cosmeticHandler : MonoBehaviour
{
    /// <summary>
    /// Slot index is the cosmetic type: by default cosmetic 0 fills type 0 and types 1 and 2 are
    /// empty.
    /// </summary>
    int[] activeCosmetics = {0, -1, -1};
    public bool forShow;
    public int money;
    public Text moneyText;
    public int csmID = 1;
    public GameObject head;
    public GameObject board;
    public GameObject[] cosmetics;
    public int[] cosmeticTypes;
    string activeCosmeticsSave;

    public Material[] graphics;
    public int[] ownedCosmetics;
    public int[] ownedGraphics;
    public int bID;

    // Start is called before the first frame update
    void Start()
    {
        bID = PlayerPrefs.GetInt("bID", 0);
        csmID = PlayerPrefs.GetInt("csmID", 1);
        ownedCosmetics = new int[cosmetics.Length];
        ownedGraphics = new int[graphics.Length];
        for (int i = 0; i < cosmetics.Length; i++)
        {
            // These arrays are the defaults for the saved strings below: 1 (owned) for every item
            // when forShow, otherwise 0.
            ownedCosmetics[i] = boolToInt(forShow);
        } 
        for (int i = 0; i < graphics.Length; i++)
        {
            ownedGraphics[i] = boolToInt(forShow);
        } 
        if(!forShow)
        {
            // Example: a saved "1,0,1" parses to {1,0,1}; the parsed array's length comes from the
            // saved string, not from cosmetics.Length.
            ownedGraphics = System.Array.ConvertAll<string, int>(PlayerPrefs.GetString("ownedGraphics", string.Join(",", ownedGraphics)).Split(','), int.Parse);
            ownedCosmetics = System.Array.ConvertAll<string, int>(PlayerPrefs.GetString("ownedCosmetics", string.Join(",", ownedCosmetics)).Split(','), int.Parse);
        }
        // Loaded even when forShow, so a showcase copy shows the same equipped items.
        activeCosmetics = System.Array.ConvertAll<string, int>(PlayerPrefs.GetString("activeCosmetics", string.Join(",", activeCosmetics)).Split(','), int.Parse);
        updateGraphics(bID);
        // Shows each saved cosmetic; -1 marks an empty type slot.
        foreach(int ID in activeCosmetics)
        {
            if(ID != -1)
            {
                cosmetics[ID].SetActive(true);
            }
        }
        money = PlayerPrefs.GetInt("money", 0);
        moneyText.text = money.ToString() + " $";
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Toggles cosmetic ID within its type slot t = cosmeticTypes[ID]; any current occupant is
    /// hidden first. Example with t = 1 holding 4: ID 4 hides 4, the slot still reads 4, so it is
    /// cleared (toggled off); ID 5 hides 4 and equips 5. For type 0 the slot is cleared before the
    /// check, so clicking the equipped item re-equips it and a type-0 slot is not left empty by
    /// this call.
    /// </summary>
    public void updateCosmetics(int ID)
    {
        for (int i = 0; i < cosmetics.Length; i++)
        {
            if(i == ID)
            {
                if (isCosmeticTypeActive(cosmeticTypes[i]))
                {
                    cosmetics[activeCosmetics[cosmeticTypes[i]]].SetActive(false);
                    if(cosmeticTypes[i] == 0)
                    {
                        activeCosmetics[cosmeticTypes[i]] = -1;
                    }
                }
                if(activeCosmetics[cosmeticTypes[i]] != i)
                {
                    cosmetics[i].SetActive(true);
                    activeCosmetics[cosmeticTypes[i]] = i;
                }
                else 
                {
                    activeCosmetics[cosmeticTypes[i]] = -1;
                }    
                // Written after every toggle so the next Start restores the same set.
                PlayerPrefs.SetString("activeCosmetics", string.Join(",", activeCosmetics));   
                Debug.Log(string.Join(",", activeCosmetics));
            }
        }
    }

    /// <summary>
    /// Puts graphics[ID] into material slot 2 of the board's renderer; an ID outside the graphics
    /// array changes nothing. Renderer.materials returns an array copy, so the edited array has to
    /// be assigned back.
    /// </summary>
    public void updateGraphics(int ID)
    {
        for (int i = 0; i < graphics.Length; i++)
        {
            if(i == ID)
            {
            Material[] b = board.GetComponent<Renderer>().materials;
            b[2] = graphics[i];
            board.GetComponent<Renderer>().materials = b;
            bID = i;
            if(!forShow)
            {
            PlayerPrefs.SetInt("bID", i);

            }
            }
        }
    }

    public int boolToInt(bool b)
    {
        int a;
        if(b)
        {
            a = 1;
        }
        else
        {
            a = 0;
        }
        return a;
    }

    /// <summary>
    /// True when the slot for this type holds an equipped cosmetic.
    /// </summary>
    bool isCosmeticTypeActive(int type)
    {
        if(activeCosmetics[type] != -1)
        return true;
        return false;
    } 

    //save
    void saveActiveCosmetics()
    {
       // Builds the same comma-separated form as string.Join, appended onto whatever
       // activeCosmeticsSave already holds.
       for(int i = 0; i < activeCosmetics.Length; i++)
        {
            activeCosmeticsSave += (activeCosmetics[i].ToString());
            if(i != activeCosmetics.Length - 1)
                activeCosmeticsSave += ",";
        }
    } 
}
