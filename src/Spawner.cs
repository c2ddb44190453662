/*
 * Spawns tinted player copies at this object's position from a life budget read from LevelLoader,
 * and reloads the scene once it is spent. Each spawn waits half a second, spends one life and
 * updates LevelGUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Spawner : MonoBehaviour
{
    public GameObject player;
    int curLife;
    public int maxLife;
    LevelGUI levelGUI;


    // Start is called before the first frame update
    void Start()
    {
        maxLife = FindObjectOfType<LevelLoader>().GetMaxLife();
        curLife = maxLife; 
        // levelGUI is assigned after this call, which works because the coroutine waits before
        // using it.
        SpawnPlayer();
        levelGUI = FindObjectOfType<LevelGUI>();
    }
    private void SpawnPlayer()
    {
        StartCoroutine(SpawnPlayerEnumerator());

    }
    IEnumerator SpawnPlayerEnumerator()
    {
        
        yield return new WaitForSeconds(0.5f);
        GameObject new_player = Instantiate(player, transform.position, Quaternion.identity);
        new_player.GetComponent<SpriteRenderer>().color = RandomColor();
        curLife--;
        levelGUI.setLife(curLife);

    }

    Color RandomColor()
    {
        Vector3 randomVec = 0.3f * Random.onUnitSphere;
        // Each channel is 1 minus a component of a 0.3-length vector, so it lies between 0.7 and
        // 1.
        return new Color(1 - Mathf.Abs(randomVec.x), 1 - Mathf.Abs(randomVec.y), 1 - Mathf.Abs(randomVec.z));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void ReloadScene()
    {
        GameHandler.instance.LoadScene(SceneManager.GetActiveScene().name, 1f);
    }

    public void PlayerDied()
    {
        // With maxLife 3, the third spawn leaves curLife at 0, so the next death reloads the
        // scene.
        if (curLife > 0)
        {
            SpawnPlayer();
        }
        else
        {
            ReloadScene();
        }
    }

}
