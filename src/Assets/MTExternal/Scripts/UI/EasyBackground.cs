/*
 * At Start, activates one randomly chosen object from backgrounds and deactivates every other one;
 * a null or empty array changes nothing.
 */
using UnityEngine;

public class EasyBackground : EasyAction
{
    public GameObject[] backgrounds;

    void Start()
    {
        if (backgrounds != null && backgrounds.Length > 0)
        {
            int idx = Random.Range(0, backgrounds.Length);
            for (int i = 0; i < backgrounds.Length; i++)
            {
                backgrounds[i].gameObject.SetActive(i == idx);
            }
        }
    }

	void Update()
	{

	}
}
