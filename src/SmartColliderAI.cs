/*
 * Scores one candidate shot for a PlayaAI puck, reading GameControllerAI instead of
 * GameController. While enabled, trigger contacts record the last PowerUp, Engel and opposing-team
 * object, up to two KaleAI objects, and grid counts per team. PuanHesabi reduces these records to
 * an integer score and an out force multiplier. OnEnable resets all records, so a score reflects
 * only contacts since the last enable. The total is one branch bonus picked by what is nearest the
 * player, plus a grid-ownership bonus and a bonus for this collider being nearer the opposing
 * KaleAI than the player.
 */
using UnityEngine;

public class SmartColliderAI : MonoBehaviour {
    Transform powerUp, engel, enemyPuck;
    KaleAI kale1, kale2;
    public PlayaAI player;
    /// <summary>
    /// Slots 0 and 1 count grids whose sprite name matches each team's name. Slot 2 collects every
    /// other grid sprite.
    /// </summary>
    int[] gridCount = { 0, 0, 0 };

    void Awake()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
        powerUp = null;
        engel = null;
        kale1 = null;
        kale2 = null;
        enemyPuck = null;

        gridCount[0] = 0;
        gridCount[1] = 0;
        gridCount[2] = 0;
    }
    void OnDisable()
    {
    }

    /// <summary>
    /// Each tag keeps only its latest contact, and a third KaleAI replaces kale2. The opposing tag
    /// for teamNo 1 is "Team0" and for teamNo 0 is "Team1".
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "PowerUp")
            powerUp = other.transform;
        else if (other.tag == "Engel")
            engel = other.transform;
        else if (other.tag == "Grid")
        {
            
            if (other.GetComponent<tk2dSprite>().CurrentSprite.name == "grid" + GameControllerAI.Instance.teamNames[0].text)
                gridCount[0]++;
            else if (other.GetComponent<tk2dSprite>().CurrentSprite.name == "grid" + GameControllerAI.Instance.teamNames[1].text)
                gridCount[1]++;
            else
                gridCount[2]++;
        }
        else if (other.tag == "Kale")
        {
            if (kale1 == null)
                kale1 = other.GetComponent<KaleAI>();
            else
                kale2 = other.GetComponent<KaleAI>();

        }
        else if (other.tag == "Team" + Mathf.Abs(player.teamNo - 1))
            enemyPuck = other.transform;
    }

    /// <summary>
    /// Exactly one branch runs and every branch assigns forceMult. Integer Random.Range never
    /// returns its upper bound.
    /// </summary>
    public int PuanHesabi(out float forceMult)
    {
        int puan = 0;
        bool isRandom = false;

        //Insan vurmaya degen Bir sey varsa ve insan vurabiliyosa direk kaleyi ezmesi lazim
        if (IsKaleCloser(kale1,engel) && IsKaleCloser(kale1, powerUp) && IsKaleCloser(kale1,enemyPuck))// kale engele powerUp a kameradanDaha yakin mi
        {
            // kale1 is known to be present, and kale2 wins only when it exists and is strictly
            // nearer, so closer is never null.
            KaleAI closer = IsKaleCloser(kale1, kale2) ? kale1 : kale2;
            // Low health (under 50) gives 13 to 19; otherwise the bonus is 12.
            if (closer.health < 50f)            
                puan += Random.Range(13, 20);            
            else            
                puan +=12;
            // For example, a KaleAI 4 units away with a roll of 12 gives (4 + 12) × 100 = 1600.
            forceMult = ((closer.transform.position - player.transform.position).magnitude + Random.Range(9, 18)) * 100f;
        }        //Insan karsi takimi vurabiliyorsa ona cok puan verilmeli
        else if (IsCloser(player.transform,enemyPuck, engel) && IsCloser(player.transform,enemyPuck, powerUp))
        {
            puan += 2;
            forceMult = ((enemyPuck.position - player.transform.position).magnitude + Random.Range(3, 6)) * 100f;
        }        //Insan uretme imkanini kaciriyorsa o da puan eksiltmeli
        else if (IsCloser(player.transform, powerUp, engel))
        {            
            // A player scaled above 1 on x gets 5 and a random extra distance. Otherwise it gets 3
            // with the bare distance.
            if (player.transform.localScale.x > 1)
            {
                puan += 5;
                forceMult = ((powerUp.position - player.transform.position).magnitude + Random.Range(1, 4)) * 100f;
            }
            else
            {
                puan += 3;
                forceMult=((powerUp.position - player.transform.position).magnitude)* 100f;
            }
        }        //Puan sadece engele vurursa o zaman bide cesidini bakiyorum
        else if (engel != null)
        {
            // Only x and y survive the cast to Vector2.
            Vector2 direction = engel.position - player.transform.position;
            float acc = 0;
            if (direction.magnitude != 0)
            {
                // Acos yields 0 to 180 degrees. Negating it for y < 0 and adding 360 places it in
                // 0 to 360, so (-1, -1) gives 225. A zero vector keeps 0.
                acc = Mathf.Acos(direction.x / (direction.magnitude * new Vector2(1, 0).magnitude)) * Mathf.Rad2Deg;

                if (direction.y < 0)
                    acc *= -1;

                while (acc < 0)
                    acc += 360;
            }

            // Directions within 10 degrees of an axis, including the zero-vector case, skip to the
            // else branch.
            if ((acc > 100 && acc < 170) || (acc > 190 && acc < 260) || (acc > 280 && acc < 350) || (acc > 10 && acc < 80))//bor cisminden veya gol cismindense
            {
                // A same-sign x between the direction and the own KaleAI means the Engel is on the
                // own side, which scores only 1 or 2. The other side scores 5.
                if ((direction.x > 0 && GameControllerAI.Instance.Kales[player.teamNo].transform.position.x > 0) ||
                    (direction.x < 0 && GameControllerAI.Instance.Kales[player.teamNo].transform.position.x < 0))
                {
                    if (GameControllerAI.Instance.Kales[player.teamNo].health < 50f)
                        puan += 1;
                    else
                        puan += 2;
                    forceMult=((engel.position - player.transform.position).magnitude + Random.Range(1, 3)) * 200f;
                }
                else
                {
                    puan += 5;
                    forceMult = ((engel.position - player.transform.position).magnitude + Random.Range(1, 5)) * 200f;
                }
            }
            else //Surekli vurmaya devam et
            {
                // Assigning to puan while it is still 0 gives 1 or 2.
                puan = Random.Range(1, 3);
                forceMult = ((engel.position - player.transform.position).magnitude + Random.Range(4, 10)) * 200f;
            }
        }
        else//Hicbirsey yoksa random puan ver
        {
            // With no target found, forceMult is 900 to 1700 and the larger grid table applies.
            isRandom = true;
            forceMult = Random.Range(9, 18) * 100f;
        }

        //Gridlerin durumu iyi olsun diye
        float percentage = 0;
        // For example, counts [3, 1, 0] with teamNo 1 give 1 - 1/4 = 0.75, which falls in the 0.6
        // to 0.8 bucket. With no grids the share stays 0.
        if (gridCount[0] + gridCount[1] + gridCount[2] != 0)
            percentage = 1 - (((float)(gridCount[player.teamNo] + gridCount[2]) / (gridCount[0] + gridCount[1] + gridCount[2])));//% kac doger

        if (!isRandom)
        {
            if (percentage == 1)
                puan += 9;
            else if (percentage < 1 && percentage >= 0.8f)
                puan += 7;
            else if (percentage < 0.8f && percentage >= 0.6f)
                puan += 6;
            else if (percentage < 0.6f && percentage >= 0.4f)
                puan += 4;
            else if (percentage < 0.4f && percentage >= 0.2f)
                puan += 2;
            else
                puan += 1;
        }
        else
        {
            // This table scores higher than the one above. It has an extra bucket from 0.05 to
            // 0.2, so only shares below 0.05 get the minimum of 4.
            if (percentage == 1)
                puan += 15;
            else if (percentage < 1 && percentage >= 0.8f)
                puan += 13;
            else if (percentage < 0.8f && percentage >= 0.6f)
                puan += 11;
            else if (percentage < 0.6f && percentage >= 0.4f)
                puan += 9;
            else if (percentage < 0.4f && percentage >= 0.2f)
                puan += 7;
            else if (percentage < 0.2f && percentage >= 0.05f)
                puan += 6;
            else
                puan += 4;
        }

        //Kale cok oneme giriyorsa 
        Transform enemy =GameControllerAI.Instance.Kales[player.teamNo == 0 ? 1 : 0].transform;//Bu AI yi koduken zaten playerlarin hepsi 2 tane ordaki gibi birde takardan bi kale buldugum icin direk onu oyle aldim
        // Measured from the opposing KaleAI: this collider must be strictly nearer to it than the
        // player is.
        if (IsCloser(enemy,transform, player.transform))//tepkinin sahibi en yakinsa eger
            puan += 3;


        return puan;
    }

    /// <summary>
    /// True when first exists and second does not, or when first is strictly nearer the player.
    /// Ties and a missing first give false.
    /// </summary>
    bool IsKaleCloser(KaleAI first, Transform second)
    {
        if ((first != null && second == null)||((first!=null && second != null)&& (player.transform.position - first.transform.position).magnitude < (player.transform.position - second.position).magnitude))//first diger ikisinden yakinsa true dondur
            return true;
        return false;
    }
    /// <summary>
    /// Bu da ilkinin tag ini check edebilmesi icin 2 tane
    /// </summary>
    bool IsKaleCloser(KaleAI first, KaleAI second)
    {
        // Same rule as above, comparing two KaleAI components.
        if ((first != null && second == null)||(first!=null && second != null && (player.transform.position - first.transform.position).magnitude < (player.transform.position - second.transform.position).magnitude) )
            return true;
        return false;
    }
    /// <summary>
    /// Distances are measured from main. A missing first never wins, and a missing second lets any
    /// present first win.
    /// </summary>
    bool IsCloser(Transform main, Transform first, Transform second)
    {
        if ((first != null && second== null)||((first!=null && second != null)&&(main.position-first.position).magnitude < (main.position-second.position).magnitude))//first diger ikisinden yakinsa true dondur
            return true;
        return false;
    }
}
