/*
 * Drives one puck in a turn-based match on a grid of paintable cells. Physics callbacks flag the
 * puck as moving (leaveMark), add it to the controller's movingList and paint the grid cells it
 * enters while it moves or on its team's turn. FixedUpdate then slows its last bit of motion, and
 * once the puck stops it moves to movingNoMo; when nothing is left moving during play, the server
 * ends the turn. For AI pucks, CalculateAIScore stores a force that AIShoot later fires. The Unity
 * update and physics callbacks do nothing until GameController.Instance exists and reports
 * isAllReady.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class Playa : MonoBehaviour {
    [HideInInspector]
    public Transform transform;
    /// <summary>
    /// Cached once in Start, and every later call into the controller goes through this reference.
    /// </summary>
    GameController gc;

    public int teamNo;
    /// <summary>
    /// Height of child 0 above the puck. SetScale switches it between 0.75 (full size) and 0.45
    /// (shrunk).
    /// </summary>
    private float             okPosY          = 0.75f;
    /// <summary>
    /// Counts the first grid entries, so the first four trigger entries stay silent and the fifth
    /// starts the ground sound.
    /// </summary>
    private int               soundStartCheck = 0;
    public Rigidbody2D        rb2D;
    /// <summary>
    /// Holds the running scale tween so SetScale can kill it before starting a new one.
    /// </summary>
    private Tweener           kuculme;
    /// <summary>
    /// Index of the next wall-hit particle to reuse. It cycles 0..childCount-1.
    /// </summary>
    private int               particleIndex   = 0;
    public  bool              leaveMark, isAI;
    /// <summary>
    /// checkedIt means the puck has been seen moving or found still after a delay. decreasing means
    /// the manual slowdown has started.
    /// </summary>
    private bool              checkedIt, decreasing;
    private float             decX, decY;
    public  Transform         kirmiziOk;
    /// <summary>
    /// Set by CalculateAIScore and fired by AIShoot. It stays zero until the first calculation.
    /// </summary>
    private Vector2           bestForce       = Vector2.zero;

    public Transform           AIColliders;
    public Transform           wallHitParticles;
    public GameObject          puckHitParticle;

    public Disappear glow;

    private void Start() {
        gc                  = GameController.Instance;
        transform           = GetComponent<Transform>();
        rb2D                = GetComponent<Rigidbody2D>();

        //I have no idea why it is,
        // but it is definetly better.
        rb2D.centerOfMass   = new Vector2(-0.0048f, 0.006f);

        // The team is the index of the parent object among its siblings, so the order of team
        // parents in the hierarchy decides team numbers.
        teamNo              = transform.parent.GetSiblingIndex();

        glow = transform.GetChild(0).GetChild(0).GetComponent<Disappear>();

        // Colliders are linked back to this puck only if isAI is already true when Start runs.
        if (isAI) {
            foreach (Transform child in AIColliders) {
                child.GetComponent<SmartCollider>().player = this;
            }
        }
    }
    private void Update() {
        if (GameController.Instance != null && GameController.Instance.isAllReady) {
            // Each frame, child 0 is placed okPosY above the puck and child 1 just below-left, and
            // both are reset to zero rotation so they don't spin with the body's torque.
            transform.GetChild(0).position = new Vector3(transform.position.x, transform.position.y + okPosY, transform.position.z);
            transform.GetChild(0).eulerAngles = new Vector3(0f, 0f, 0f);

            transform.GetChild(1).position = new Vector3(transform.position.x - 0.04f, transform.position.y - 0.04f, transform.position.z);
            transform.GetChild(1).eulerAngles = new Vector3(0f, 0f, 0f);
        }
    }
    /// <summary>
    /// While leaveMark is set, each physics step passes through three stages: wait to see motion,
    /// let it slow naturally down to 0.2, then subtract a fixed 0.04 per axis until the speed is
    /// 0.01 or less.
    /// </summary>
    private void FixedUpdate() {
        if (GameController.Instance != null && GameController.Instance.isAllReady) {
            if (leaveMark) {
                if (!checkedIt) {
                    if (rb2D.velocity != Vector2.zero) {
                        checkedIt = true;
                    } else {
                        // This schedules a check ten steps later. It is called again on each still
                        // step, and DidItEverMove cancels the pending calls once the puck is found
                        // still.
                        Invoke("DidItEverMove", Time.deltaTime * 10);
                    }
                } else {
                    // At rest, the velocity is zeroed and all flags are cleared, so a later Shoot
                    // or collision starts the cycle fresh.
                    if (rb2D.velocity.magnitude <= 0.01f) {
                        rb2D.velocity = Vector2.zero;
                        decreasing = false;
                        leaveMark = false;
                        checkedIt = false;
                        gc.movingList.Remove(this);
                        gc.movingNoMo.Add(this);
                        // The turn ends only when this puck was the last one moving and play is
                        // on. Only the server sends the end-turn RPC.
                        if (gc.movingList.Count == 0 && gc.onPlay == true) {
                            gc.onPlay = false;
                            if (gc.isServer) {
                                gc.CallRpcEndTurn();
                            }
                        }
                    } else if (decreasing) {
                        rb2D.velocity = new Vector2(rb2D.velocity.x - decX, rb2D.velocity.y - decY);

                        // decX / Mathf.Abs(decX) is the sign of the slowdown. A velocity that has
                        // crossed to the other side of zero is clamped to 0 instead of reversing.
                        if ((rb2D.velocity.x * (decX / Mathf.Abs(decX))) < 0) {
                            rb2D.velocity = new Vector2(0, rb2D.velocity.y);
                        }
                        if ((rb2D.velocity.y * (decY / Mathf.Abs(decY))) < 0) {
                            rb2D.velocity = new Vector2(rb2D.velocity.x, 0);
                        }

                    } else {
                        // Example, ignoring physics damping: at velocity (0.1, -0.15) the speed is
                        // about 0.18, so decX = 0.04 and decY = -0.04. The next steps give (0.06,
                        // -0.11), then (0.02, -0.07), then x clamps to 0 with y at -0.03, then y
                        // clamps to 0 and the puck stops.
                        if (rb2D.velocity.magnitude <= 0.2f) {
                            decX = rb2D.velocity.x < 0 ? -0.04f : 0.04f;
                            decY = rb2D.velocity.y < 0 ? -0.04f : 0.04f;
                            decreasing = true;
                        }
                    }
                }
            }
        }
    }

    public void Shoot(Vector2 force) {
        // Example: a force of (3000, 4000) has magnitude 5000 and is scaled to (1080, 1440).
        if (force.magnitude > 1800) {
            force = force.normalized * 1800;
        }
        rb2D.AddForce(force);
        rb2D.AddTorque(100);
        leaveMark = true;
    }
    private void OnCollisionEnter2D(Collision2D other) {
        if (GameController.Instance != null && GameController.Instance.isAllReady) {
            if (other.gameObject.tag.Contains("Team")) {
                if (!gc.movingList.Contains(this)) {
                    gc.movingList.Add(this);
                }
                leaveMark = true;
                // Both pucks get this callback. Only one burst plays, because the second puck sees
                // the first one's particle already active.
                if (!other.gameObject.GetComponent<Playa>().puckHitParticle.activeSelf) {
                    puckHitParticle.transform.position = other.contacts[0].point;
                    puckHitParticle.SetActive(false);
                    puckHitParticle.SetActive(true);
                }
                // The other body gets spin of 0.1 times the squared relative speed.
                other.rigidbody.AddTorque(other.relativeVelocity.sqrMagnitude * 0.1f);
            } else if (other.gameObject.CompareTag("PowerUp")) {
                gc.TeamKucultBuyult(teamNo);
            } else if (other.gameObject.CompareTag("Duvar")) {
                other.transform.GetChild(0).GetComponent<Duvar>().PlayAnimation("animation");
                other.transform.GetChild(1).GetComponent<Duvar>().PlayAnimation("animation");
                PlayWallHitParticle(other);
            }
            if (!other.gameObject.CompareTag("Grid")) {
                // The camera shakes once the intensity reaches 101, which needs a squared relative
                // speed of 505, a speed of about 22.5.
                int intensity = (int) (other.relativeVelocity.sqrMagnitude * 0.2f);
                if (intensity > 100) {
                    gc.CameraShake(intensity);
                }
                SoundManager.Instance.PlaySound(Sound.PuckHit);
            }
        }
    }
    private void OnCollisionStay2D(Collision2D other) {
        if (GameController.Instance != null && GameController.Instance.isAllReady) {
            if (other.gameObject.tag.Contains("Team")) {
                // On the server, a puck that keeps touching another team puck is marked as moving
                // again, so slow pushes still paint and hold up the turn.
                if (gc.isServer && !leaveMark) {
                    leaveMark = true;
                }
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D other) {
        if (GameController.Instance != null && GameController.Instance.isAllReady) {
            if (other.CompareTag("Grid")) {
                // A cell is painted for this team while the puck is in motion or while its team
                // has the turn.
                if (leaveMark || IsMyTurn()) {
                    gc.paintGrid(other.gameObject, teamNo);
                }
                if (soundStartCheck > 3) {
                    SoundManager.Instance.PlaySound(Sound.GroundLight);
                } else {
                    soundStartCheck++;
                }
            }
        }
    }
    private void OnTriggerExit2D(Collider2D other) {
        if (GameController.Instance != null && GameController.Instance.isAllReady) {
            if (other.CompareTag("Grid")) {
                // Leaving a cell fades its first child, but only if that child is active.
                Disappear disa = other.transform.GetChild(0).GetComponent<Disappear>();
                if (disa.gameObject.activeSelf) {
                    disa.StartFading();
                }
            }
        }
    }
    private bool IsMyTurn() {
        return teamNo == gc.Turn ? true : false;
    }
    /// <summary>
    /// If the puck is still at zero velocity when the delayed check runs, it is treated as checked.
    /// The next FixedUpdate then takes the rest branch and can end the turn.
    /// </summary>
    private void DidItEverMove() {
        if (rb2D.velocity == Vector2.zero) {
            checkedIt = true;
            CancelInvoke("DidItEverMove");
        }
    }
    public void SetScale(float scale) {
        // Killing the old tween stops two scale tweens from fighting over the same transform.
        if (kuculme != null) {
            kuculme.Kill();
        }
        kuculme = transform.DOScale(scale, 1f).SetEase(Ease.OutElastic);

        // Only exactly 1 counts as full size. Any other scale uses the shrunk offsets for okPosY
        // and the glow.
        if (scale == 1f) {
            SoundManager.Instance.PlaySound(Sound.PuckEnlarge);
            okPosY = 0.75f;
            glow.transform.localPosition = new Vector3(-0.04f, -0.8f, 0f);
        } else {
            SoundManager.Instance.PlaySound(Sound.PuckShrink);
            okPosY = 0.45f;
            glow.transform.localPosition = new Vector3(-0.035f, -0.678f, 0f);
        }
    }
    // AI things.
    public void SetAsAI() {
        // This only sets the flag. Start links the AI colliders only when the flag is already set.
        isAI = true;
    }

    /// <summary>
    /// Each AI collider scores one candidate shot, and the highest wins. A tie replaces the current
    /// pick with a 50% chance. The starting value is below every score, so the first collider is
    /// always picked and a direction is still chosen when every score is 0.
    /// </summary>
    public int CalculateAIScore() {

        int bestScore = -1; float bestForceAmount = 0; Vector2 bestDirection = Vector2.zero;

        foreach (Transform child in AIColliders) {
            float force;
            int score = child.GetComponent<SmartCollider>().PuanHesabi(out force);
            if (score > bestScore) {
                bestScore = score;
                bestDirection = (child.position - transform.position).normalized;
                bestForceAmount = force;
            }  else if (score == bestScore) {
                if (Random.Range(0, 2) == 0) {
                    bestScore = score;
                    bestDirection = (child.position - transform.position).normalized;
                    bestForceAmount = force;
                }
            }
            // Each candidate collider is turned off right after it is scored.
            child.gameObject.SetActive(false);
        }

        // Each axis is jittered by up to 0.1 without renormalizing, so the direction and the force
        // size both vary a little.
        bestDirection = new Vector2((bestDirection.x + Random.Range(-0.1f, 0.1f)), (bestDirection.y + Random.Range(-0.1f, 0.1f)));
        bestForce = bestDirection * bestForceAmount;

        return bestScore;
    }
    public void AIShoot() {
        Shoot(bestForce);
    }
    private void PlayWallHitParticle(Collision2D duvar) {
        GameObject particle = wallHitParticles.GetChild(particleIndex).gameObject;        
        // With three particle children, the index runs 0, 1, 2, 0.
        particleIndex = particleIndex == wallHitParticles.childCount - 1? 0 : particleIndex + 1;

        // Particles are turned by wall side: 270 for top, 90 for bottom, 0 for right, 180 for
        // left. Named walls use the sign of their position.
        if (duvar.gameObject.name == "horizontal") {
            if (duvar.transform.position.y > 0) {
                particle.transform.eulerAngles = new Vector3(270f, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
            } else {
                particle.transform.eulerAngles = new Vector3(90f, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
            }
        } else if (duvar.gameObject.name == "vertical") {
            if (duvar.transform.position.x > 0) {
                particle.transform.eulerAngles = new Vector3(0f, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
            } else {
                particle.transform.eulerAngles = new Vector3(180f, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
            }
        }
        else {
            // Other walls are placed by contact point. A point inside all four limits keeps the
            // particle's previous rotation.
            if (duvar.contacts[0].point.x > 8.6f) {
                particle.transform.eulerAngles = new Vector3(0f, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
            } else if (duvar.contacts[0].point.x < -8.6f) {
                particle.transform.eulerAngles = new Vector3(180f, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
            } else if (duvar.contacts[0].point.y > 3.8f) {
                particle.transform.eulerAngles = new Vector3(270f, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
            } else if (duvar.contacts[0].point.y < -4.6f) {
                particle.transform.eulerAngles = new Vector3(90f, particle.transform.eulerAngles.y, particle.transform.eulerAngles.z);
            }
        }
        particle.GetComponent<ParticleSystem>().startColor = gc.GetDuvarColor(duvar.transform);

        particle.transform.position = duvar.contacts[0].point;
        // Turning the particle off and on again restarts it even if it is still playing.
        particle.SetActive(false); particle.SetActive(true);
    }
}
