/*
 * Fire target that makes its EnemyMover, if present, run away once health drops below 5. On
 * destruction, it spawns its explode objects and a particle effect at its own scale, which is
 * removed after 0.9 seconds.
 */
using UnityEngine;

public class ParticleFireTarget : FireTarget {
  public GameObject particle;
  public ExplodeObjectTrigger[] objectsExplode;

  void Start() {
    init();
  }

  public override void hitByProjectile(Projectile obj) {
    if(health < 5) {
      if(GetComponent<EnemyMover>()!=null)
      GetComponent<EnemyMover>().AI = EnemyMover.moveType.runAway;
    }
    base.hitByProjectile(obj);
  }
  public override void destroyed() {
    int len = objectsExplode.Length;
    while(len > 0) {
      len--;
      Main.instance.createExplodeObject(objectsExplode[len], Main.instance.map);
    }
    GameObject go = (GameObject)Instantiate(particle, transform.position, transform.rotation);
    go.transform.localScale = transform.localScale;
    // The effect is put under the map so it outlives this object.
    go.transform.SetParent(Main.instance.map);
    Destroy(go, 0.9f);

    base.destroyed();
  }
  void Update() {
  }
}
