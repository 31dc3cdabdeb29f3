/*
 * Drives one puck in a turn loop run by GameControllerAI. Collisions with team pucks flag it as
 * moving and add it to movingList, and grid triggers paint cells while it moves or on its team's
 * turn. FixedUpdate slows its last bit of motion, then moves it to movingNoMo and calls EndTurn
 * once movingList empties during play. AI pucks score candidate shots through their
 * SmartColliderAI children in CalculateAIScore, which must run before AIShoot fires the stored
 * force. Callbacks run with no readiness check and use the controller reference cached in Start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class PlayaAI : MonoBehaviour {
    [HideInInspector]
    public Transform transform;
    GameControllerAI gc;

    public int teamNo;
    /// <summary>
    /// Height of child 0 above the puck. SetScale changes it with the puck's size.
    /// </summary>
    private float             okPosY          = 0.75f;
    /// <summary>
    /// After four silent grid entries, every further entry plays the ground sound.
    /// </summary>
    private int               soundStartCheck = 0;
    private Rigidbody2D       rb2D;
    private Tweener           kuculme;
    /// <summary>
    /// Next index in the ring of wall-hit particles.
    /// </summary>
    private int               particleIndex   = 0;
    public  bool              leaveMark, isAI;
    /// <summary>
    /// Stage flags for the stopping logic in FixedUpdate, cleared together when the puck comes to
    /// rest.
    /// </summary>
    private bool              checkedIt, decreasing;
    private float             decX, decY;
    public  Transform         kirmiziOk;
    /// <summary>
    /// Stays zero until CalculateAIScore runs, so an earlier AIShoot adds no force.
    /// </summary>
    private Vector2           bestForce       = Vector2.zero;

    public Transform           AIColliders;
    public Transform           wallHitParticles;
    public GameObject          puckHitParticle;

    public Disappear glow;

    private void Start() {
        gc                  = GameControllerAI.Instance;
        transform           = GetComponent<Transform>();
        rb2D                = GetComponent<Rigidbody2D>();

        //I have no idea why it is,
        // but it is definetly better.
        rb2D.centerOfMass   = new Vector2(-0.0048f, 0.006f);

        // The team number is the parent's sibling index, so the order of team parents in the
        // hierarchy matters.
        teamNo              = transform.parent.GetSiblingIndex();

        glow = transform.GetChild(0).GetChild(0).GetComponent<Disappear>();

        // Back-links are set only if isAI is true at Start, and SetAsAI afterwards does not add
        // them.
        if (isAI) {
            foreach (Transform child in AIColliders) {
                child.GetComponent<SmartColliderAI>().player = this;
            }
        }

    }
    private void Update() {

        // Children follow the puck's position but keep zero rotation, so they stay upright while
        // the body spins.
        transform.GetChild(0).position = new Vector3(transform.position.x, transform.position.y + okPosY, transform.position.z);
        transform.GetChild(0).eulerAngles = new Vector3(0f, 0f, 0f);

        transform.GetChild(1).position = new Vector3(transform.position.x - 0.04f, transform.position.y - 0.04f, transform.position.z);
        transform.GetChild(1).eulerAngles = new Vector3(0f, 0f, 0f);
    }
    private void FixedUpdate() {
        if (leaveMark) {
            if (!checkedIt) {
                if (rb2D.velocity != Vector2.zero) {
                    checkedIt = true;
                } else {
                    // Repeated on each still step until DidItEverMove finds zero velocity and
                    // cancels the pending calls.
                    Invoke("DidItEverMove", Time.deltaTime * 10);
                }
            } else {
                if (rb2D.velocity.magnitude <= 0.01f) {
                    rb2D.velocity = Vector2.zero;
                    decreasing = false;
                    leaveMark = false;
                    checkedIt = false;
                    gc.movingList.Remove(this);
                    gc.movingNoMo.Add(this);
                    if (gc.movingList.Count == 0 && gc.onPlay == true) {
                        // The turn ends here only when this was the last moving puck and play is
                        // on.
                        gc.EndTurn();
                    }
                } else if (decreasing) {
                    rb2D.velocity = new Vector2(rb2D.velocity.x - decX, rb2D.velocity.y - decY);

                    // Multiplying by the sign of the slowdown finds an axis that overshot zero,
                    // and that axis is clamped to 0.
                    if ((rb2D.velocity.x * (decX / Mathf.Abs(decX))) < 0) {
                        rb2D.velocity = new Vector2(0, rb2D.velocity.y);
                    }
                    if ((rb2D.velocity.y * (decY / Mathf.Abs(decY))) < 0) {
                        rb2D.velocity = new Vector2(rb2D.velocity.x, 0);
                    }

                } else {
                    // Below speed 0.2, each axis loses 0.04 per step. For example, velocity (0.1,
                    // 0) becomes 0.06, then 0.02, then clamps to 0.
                    if (rb2D.velocity.magnitude <= 0.2f) {
                        decX = rb2D.velocity.x < 0 ? -0.04f : 0.04f;
                        decY = rb2D.velocity.y < 0 ? -0.04f : 0.04f;
                        decreasing = true;
                    }
                }
            }

        }
    }

    public void Shoot(Vector2 force) {
        // The force size is capped at 1800 and its direction kept, so (0, 2400) becomes (0, 1800).
        if (force.magnitude > 1800) {
            force = force.normalized * 1800;
        }
        rb2D.AddForce(force);
        rb2D.AddTorque(100);
        leaveMark = true;
    }
    private void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.tag.Contains("Team")) {
            if (!gc.movingList.Contains(this)) {
                gc.movingList.Add(this);
            }
            leaveMark = true;
            // The check on the other puck's particle keeps a two-puck contact to one burst.
            if (!other.gameObject.GetComponent<PlayaAI>().puckHitParticle.activeSelf) {
                puckHitParticle.transform.position = other.contacts[0].point;
                puckHitParticle.SetActive(false);
                puckHitParticle.SetActive(true);
            }
            other.rigidbody.AddTorque(other.relativeVelocity.sqrMagnitude * 0.1f);
        } else if (other.gameObject.CompareTag("PowerUp")) {
            gc.TeamKucultBuyult(teamNo);
        } else if (other.gameObject.CompareTag("Duvar")) {
            other.transform.GetChild(0).GetComponent<Duvar>().PlayAnimation("animation");
            other.transform.GetChild(1).GetComponent<Duvar>().PlayAnimation("animation");
            PlayWallHitParticle(other);
        }
        if (!other.gameObject.CompareTag("Grid")) {
            // The cast truncates, so the shake starts only when the squared relative speed is 505
            // or more.
            int intensity = (int)(other.relativeVelocity.sqrMagnitude * 0.2f);
            if (intensity > 100) {
                gc.CameraShake(intensity);
            }
            SoundManager.Instance.PlaySound(Sound.PuckHit);
        }
    }
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Grid")) {
            // Paints when the puck is in motion or it is this team's turn.
            if (leaveMark || IsMyTurn()) {
                gc.PaintGrid(other.transform, teamNo);
            }
            if (soundStartCheck > 3) {
                SoundManager.Instance.PlaySound(Sound.GroundLight);
            } else {
                soundStartCheck++;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (other.CompareTag("Grid")) {
            Disappear disa = other.transform.GetChild(0).GetComponent<Disappear>();
            if (disa.gameObject.activeSelf) {
                disa.StartFading();
            }
        }
    }

    private bool IsMyTurn() {
        return teamNo == gc.Turn ? true : false;
    }
    /// <summary>
    /// Finding the puck still after the delay lets the rest branch finish its turn.
    /// </summary>
    private void DidItEverMove() {
        if (rb2D.velocity == Vector2.zero) {
            checkedIt = true;
            CancelInvoke("DidItEverMove");
        }
    }
    public void SetScale(float scale) {
        // The previous tween is stopped so the new 1-second elastic scale starts from the current
        // size.
        if (kuculme != null) {
            kuculme.Kill();
        }
        kuculme = transform.DOScale(scale, 1f).SetEase(Ease.OutElastic);

        // A scale of exactly 1 uses the full-size offsets, and anything else uses the shrunk ones.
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
        isAI = true;
    }

    public int CalculateAIScore() {

        // -1 starts below any score, and equal scores swap in the new candidate on a coin flip
        // from Random.Range(0, 2).
        int bestScore = -1; float bestForceAmount = 0; Vector2 bestDirection = Vector2.zero;

        foreach (Transform child in AIColliders) {
            float force;
            int score = child.GetComponent<SmartColliderAI>().PuanHesabi(out force);
            if (score > bestScore) {
                bestScore = score;
                bestDirection = (child.position - transform.position).normalized;
                bestForceAmount = force;
            } else if (score == bestScore) {
                if (Random.Range(0, 2) == 0) {
                    bestScore = score;
                    bestDirection = (child.position - transform.position).normalized;
                    bestForceAmount = force;
                }
            }
            // Candidates are disabled after scoring.
            child.gameObject.SetActive(false);
        }

        // Random offsets of up to 0.1 per axis change the aim and slightly change the force size.
        bestDirection = new Vector2((bestDirection.x + Random.Range(-0.1f, 0.1f)), (bestDirection.y + Random.Range(-0.1f, 0.1f)));
        bestForce = bestDirection * bestForceAmount;

        return bestScore;
    }
    public void AIShoot() {
        Shoot(bestForce);
    }
    private void PlayWallHitParticle(Collision2D duvar) {
        GameObject particle = wallHitParticles.GetChild(particleIndex).gameObject;
        // This steps through the wall particles in a ring, going back to 0 after the last child.
        particleIndex = particleIndex == wallHitParticles.childCount - 1 ? 0 : particleIndex + 1;

        // Named walls pick the burst angle from the sign of their position. For example, a
        // horizontal wall above the origin gets 270.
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
        } else {
            // Unnamed walls use the contact point against x ±8.6, then y above 3.8 or below -4.6.
            // If none matches, the rotation is left unchanged.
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
        // Toggling the object off and on restarts the burst at the new contact point.
        particle.SetActive(false); particle.SetActive(true);
    }
}
