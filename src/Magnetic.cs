using UnityEngine;

/// <summary>
/// Attract and Repel walk perceptionSystem.earSensor.currentValidTargets, so perceptionSystem must
/// be assigned before either runs.
/// </summary>
public class Magnetic : MonoBehaviour
{
    public float magnetPower = 10f;

    public Attraction attraction;
    public PerceptionSystem perceptionSystem;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    private void Attract()
    {
        perceptionSystem.earSensor.currentValidTargets.ForEach(target =>
        {
            Rigidbody2D myRigidBody2D = gameObject.GetComponent<Rigidbody2D>();
        });
    }

    private void Repel()
    {
        
        perceptionSystem.earSensor.currentValidTargets.ForEach(target =>
        {
            
        });
    }
}
