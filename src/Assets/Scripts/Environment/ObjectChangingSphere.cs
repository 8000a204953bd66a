/*
 * Expanding trigger sphere that turns the pillars it sweeps over into copies of the Replacer
 * prefab. It grows every frame and destroys itself once its scale passes 30. Each pillar entering
 * its trigger is destroyed and a Replacer instance is spawned at the same spot. The GameManager
 * grid entry is then pointed at the new pillar.
 */
using UnityEngine;

public class ObjectChangingSphere : MonoBehaviour
{
    public GameObject Replacer;
    public float GrowSpeed;
    private int count = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.localScale = transform.localScale + Vector3.one * Time.deltaTime * GrowSpeed;
        // E.g. starting at scale 1 with GrowSpeed 10 the scale passes 30 after about 2.9 seconds.
        if(transform.localScale.x > 30)
        {
            Destroy(gameObject);
        }
    }

    private void ReplacePillar(GameObject o)
    {
        var pos = o.transform.position;
        o.GetComponent<Pillar>().DestroyPillar();
        var p = Instantiate(Replacer, pos, Quaternion.identity);
        // Unity defers Destroy to the end of the frame, so o's position is still readable here;
        // the cell uses the same truncated x and z as Pillar.InitPillar.
        GameManager.Instance.pillars[(int)o.transform.position.x, (int)o.transform.position.z] = p.GetComponent<Pillar>();
        
    }
    private void OnTriggerEnter(Collider other)
    {
        if (Replacer.GetComponent<Pillar>() == null) return;
        if (other.GetComponent<Pillar>() == null) return;
        var currentpillar = other.GetComponent<Pillar>();
        // Goal and Starting pillars are skipped, and so are pillars already of the replacement
        // type, so a freshly spawned replacement is not replaced again while the sphere keeps
        // overlapping it.
        if (currentpillar.PillarType == PillarTypes.Goal || currentpillar.PillarType == PillarTypes.Starting || currentpillar.PillarType == Replacer.GetComponent<Pillar>().PillarType) return;

        ReplacePillar(other.gameObject);
        count += 1;
        Debug.Log(count);

    }

}
