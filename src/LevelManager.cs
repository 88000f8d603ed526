/*
 * Loads scenes by build index or by name, advances to the next build scene, reloads the current
 * one, opens the menu scene and quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void LoadLevel(int i)
    {
        SceneManager.LoadScene(i);
    }

    public void NextLevel()
    {
        int activeSceneIndex = SceneManager.GetActiveScene().buildIndex;
        // Loads only when a next index exists; at index 2 of 4 scenes it loads 3, and at index 3
        // it logs an error.
        if (SceneManager.sceneCountInBuildSettings > activeSceneIndex +1)
        {
            SceneManager.LoadScene(activeSceneIndex+1);
        }
        else
        {
            Debug.LogError("Error in LevelManager.NextLevel, you are at the last scene and try to load a next one, check the build settings");
        }
    }

    public void Reload()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadScene(string name)
    {

        // Scenes that are not in the build make CanStreamedLevelBeLoaded false, so they are
        // reported instead of loaded.
        if(!string.IsNullOrEmpty(name) && Application.CanStreamedLevelBeLoaded(name))
        {
            SceneManager.LoadScene(name);
        }
        else
        {
            Debug.LogError("There is no scene named " + name);
        }

    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("MenuBasique");
    }
    public void Quit()
    {
        Application.Quit();
    }



}
