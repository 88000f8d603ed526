/*
 * Singleton holding the list entries ten through one as numbers and handing them out as strings.
 */
using UnityEngine;

public class ListBank : MonoBehaviour
{
    public static ListBank Instance;

    //Liste bouton des tutoriels/Situations/....
    private int[] contents = { 1,2,3,4,5,6,7,8,9,10};

    void Awake()
    {
        Instance = this;

    }

    public string getListContent(int index)
    {
        // Valid indices run from 0 to 9.
        return contents[index].ToString();
    }

    public int getListLength()
    {
        return contents.Length;
    }
}
