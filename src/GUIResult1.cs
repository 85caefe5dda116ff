/*
 * Shows the end-of-fight result screen and settles saved progress in PlayerPrefs. Start destroys
 * both fighters, then on a win raises the level, pays 10 money and opens the reward panel; on a
 * loss it opens a paid continue panel. Update then reveals one stat line per half-second step,
 * names the winner at step 6 and, after a loss, runs a spoken ten-count that ends in GAME OVER and
 * a progress reset. The buttons either buy a stat reward, pay for a continue, or leave through
 * LoadingScene or the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUIResult1 : MonoBehaviour
{
    private int currentSecond = -1; //El primer paso es el 0
    public float tiempoIni; //Tiempo en el que se han activado los elementos
    public Text infoLevel;
    /// <summary>
    /// Holds four sprites in the stat order Premio uses: life, stamina, fuerza, velocidad.
    /// </summary>
    public Sprite[] skillsImgs;
    public GameObject bot;
    public GameObject botnext;
    public Text winner;
    public Text txt1; //Columna IZQUIERDA de texto
    public Text txt2; //Columna DERECHA de texto
    public Text txt3; //Columna IZQUIERDA de texto
    public Text txt4; //Columna DERECHA de texto
    public Text txt5; //Columna IZQUIERDA de texto
    public Text txt6; //Columna DERECHA de texto
    public Text txt7; //Texto inferior
    public Text txtPremio;
    public Image imgPremio;
    public GameObject botExtra;
    public GameObject botReward;
    /// <summary>
    /// Only read in Premio: while false, claiming a reward also shows botExtra.
    /// </summary>
    public bool extra = false;

    public GameObject panelReward, imgReward;

    public GameObject panelContinue;
    /// <summary>
    /// True only while the lost-fight continue countdown is running; Continue clears it, and the
    /// menu exits check it to decide whether to reset progress.
    /// </summary>
    bool continuar = false;
    public Text txtCountContinue;
    public GameObject txtInfoContinue;
    public GameObject botContinue;
    /// <summary>
    /// Indexed by the number spoken, so it needs at least 11 clips: Update plays numeros[10] first
    /// and numeros[0] last.
    /// </summary>
    public AudioClip[] numeros;
    public AudioSource audio;

    public Text txtDinero, txtCosteContinue;
    public GameObject txtMas10;

    void Start()
    {
        //Ajustamos la música
        if (PlayerPrefs.GetInt("Sonido", 0) == 0)
        {//enciende
            GameObject.Find("Music").GetComponent<Musicon>().Enciende();
            GetComponent<AudioSource>().enabled = true;
        }
        else
        {//apaga
            GameObject.Find("Music").GetComponent<Musicon>().Apaga();
            GetComponent<AudioSource>().enabled = false;
        }//fin if

        Destroy(GameObject.Find("Oponente"));
        Destroy(GameObject.Find("Player"));

        if (LevelManager.winner == "Player")
        { //El jugador gana
          //Color de ganador
            winner.text = "YOU WIN";
            winner.GetComponent<Outline>().effectColor = Color.green;
            PlayerPrefs.SetInt("HasGanao", 1);

            // Increments first, so the score sent below reads the new value: a level of 3 is saved
            // as 4 and 5 is submitted.
            PlayerPrefs.SetInt("level", PlayerPrefs.GetInt("level", 0) + 1);

            panelReward.SetActive(true);
            botReward.SetActive(true);
            //Dinero del jugador
            PlayerPrefs.SetInt("Dinero", PlayerPrefs.GetInt("Dinero", 0) + 10);
            txtDinero.text = PlayerPrefs.GetInt("Dinero", 0).ToString();
            txtMas10.SetActive(true);
            PlayerPrefs.SetInt("Escapaste", 1);
            GameObject.Find("SocialController").GetComponent<GPController>().SubirPuntuacion(PlayerPrefs.GetInt("level", 0) + 1);
        }
        else
        {                    //El oponente gana
                             //Color de ganador
            winner.text = "YOU LOSE";
            PlayerPrefs.SetInt("HasGanao", 0);

            winner.GetComponent<Outline>().effectColor = Color.red;

            // The cost starts at 10 and doubles after each paid continue.
            txtCosteContinue.text = "CONTINUE " + PlayerPrefs.GetInt("Continues", 10);

            panelContinue.SetActive(true);
            continuar = true;

            txtDinero.text = PlayerPrefs.GetInt("Dinero", 0).ToString();
            PlayerPrefs.SetInt("Escapaste", 0);
        }//fin del if


        // Update measures its half-second steps from this moment.
        tiempoIni = Time.time;
    }

    void Update()
    {
        //Activación de los elementos
        if ((Time.time - tiempoIni) > 0.5f)
        {
            // Advancing by a fixed 0.5 instead of resetting to Time.time keeps the steps on a
            // regular grid; after a long frame the missed steps run one per frame until the clock
            // catches up.
            tiempoIni = tiempoIni + 0.5f;
            currentSecond++;

            if (currentSecond == 0)
            {
                txt1.text = "Player Total Hits: " + LevelManager.playerTotalHits;
            }

            if (currentSecond == 1)
            {
                txt2.text = "Player Successful Hits: " + LevelManager.playerSuccessfulHits;
            }

            if (currentSecond == 2)
            {
                txt3.text = "Player Effectivity: " + LevelManager.playerEffectivity + "%";
            }

            if (currentSecond == 3)
            {
                txt4.text = "PC AI Total Hits: " + LevelManager.enemyTotalHits;
            }

            if (currentSecond == 4)
            {
                txt5.text = "PC AI Successful Hits: " + LevelManager.enemySuccessfulHits;
            }

            if (currentSecond == 5)
            {
                txt6.text = "PC AI Effectivity: " + LevelManager.enemyEffectivity + "%";
            }

            if (currentSecond == 6)
            {
                // Filled below from the saved name of whichever side won.
                string name = string.Empty;

                if (LevelManager.winner == "Player")
                {
                    txt7.GetComponent<Outline>().effectColor = Color.green;
                    bot.SetActive(true);
                    botnext.SetActive(true);
                    name = string.Empty + PlayerPrefs.GetString("namePlayer");
                }
                else
                {
                    txt7.GetComponent<Outline>().effectColor = Color.red;
                    name = string.Empty + PlayerPrefs.GetString("nameCPU");
                    bot.SetActive(true);
                }


                if (LevelManager.isKnockOut)
                {
                    txt7.text = "WINNER: " + name + " by Knockout!";
                }
                else
                {
                    txt7.text = "WINNER: " + name + " by Points!";
                }
            }

            // Counts down from 10 to 0 on even steps, one number per second, so the player has
            // about 11 seconds to pay.
            if (continuar)
            {
                if (currentSecond == 0 )
                {
                    audio.clip = numeros[10]; audio.Play();
                }
                if (currentSecond == 2)
                {
                    audio.clip = numeros[9]; audio.Play();
                }
                if (currentSecond == 4)
                {
                    audio.clip = numeros[8]; audio.Play();
                }
                if (currentSecond == 6)
                {
                    audio.clip = numeros[7]; audio.Play();
                }
                if (currentSecond == 8)
                {
                    audio.clip = numeros[6]; audio.Play();
                }
                if (currentSecond == 10)
                {
                    audio.clip = numeros[5]; audio.Play();
                }
                if (currentSecond == 12)
                {
                    audio.clip = numeros[4]; audio.Play();
                }
                if (currentSecond == 14)
                {
                    audio.clip = numeros[3]; audio.Play();
                }
                if (currentSecond == 16)
                {
                    audio.clip = numeros[2]; audio.Play();
                }
                if (currentSecond == 18)
                {
                    audio.clip = numeros[1]; audio.Play();
                }
                if (currentSecond == 20)
                {
                    audio.clip = numeros[0]; audio.Play();
                }

                if (currentSecond < 22)
                {
                    // Integer division holds each number for two steps: step 5 shows 10 - 2 = 8.
                    txtCountContinue.text = "" + (10 - (currentSecond / 2));
                }


                // Without a continue, progress is wiped and only the exit button stays available.
                if (currentSecond == 22)
                {
                    txtCountContinue.text = "GAME OVER";
                    botContinue.SetActive(false);
                    Resetea();
                    bot.SetActive(true);
                    txtInfoContinue.SetActive(false);
                }
            }
        }//fin del if de activación

        //Menú
        if (Input.GetKey(KeyCode.Escape))
        {
            // Leaving during the countdown forfeits the run, so progress is reset before the menu
            // loads.
            if (continuar)
                Resetea();

            Application.LoadLevel("PanInicio");
        }

    }//fin update

    public void menuBoton()
    {
        // Same exit rule as the Escape key in Update.
        if (continuar)
            Resetea();

        Application.LoadLevel("PanInicio");
    }

    public void Siguiente()
    {
        // The scene name goes into PlayerPrefs before LoadingScene is loaded.
        PlayerPrefs.SetString("NextScene", "MiBoxer");
        SceneManager.LoadScene("LoadingScene");
    }

    public void nextBoton()
    {
        PlayerPrefs.SetString("NextScene", "MiBoxer");
        SceneManager.LoadScene("LoadingScene");
    }

    /// <summary>
    /// Grants one random stat boost to the saved player stats, shows its icon and amount, and hides
    /// the reward button so it runs once per visit. Stats that were never saved start from 0.
    /// </summary>
    public void Premio()
    {
        int lifePlayer = PlayerPrefs.GetInt("lifePlayer");
        float staminaPlayer = PlayerPrefs.GetFloat("staminaPlayer");
        float fuerzaPlayer = PlayerPrefs.GetFloat("fuerzaPlayer");
        float velocidadPlayer = PlayerPrefs.GetFloat("velocidadPlayer");

        imgPremio.gameObject.SetActive(true);
        txtPremio.gameObject.SetActive(true);

        // The upper bound of Random.Range(int, int) is exclusive, so rand is 0 to 3, one of the four stats.
        int rand = Random.Range(0, 4);

        switch (rand)
        {
            case 0:
                txtPremio.text = "+20";
                imgPremio.sprite = skillsImgs[0];
                PlayerPrefs.SetInt("lifePlayer", lifePlayer + 20);
                break;

            case 1:
                txtPremio.text = "+2";
                imgPremio.sprite = skillsImgs[1];
                PlayerPrefs.SetFloat("staminaPlayer", staminaPlayer + 2f);
                break;

            case 2:
                txtPremio.text = "+10";
                imgPremio.sprite = skillsImgs[2];
                PlayerPrefs.SetFloat("fuerzaPlayer", fuerzaPlayer + 10f);
                break;

            case 3:
                txtPremio.text = "+10";
                imgPremio.sprite = skillsImgs[3];
                PlayerPrefs.SetFloat("velocidadPlayer", velocidadPlayer + 10f);
                break;
        }

        imgReward.SetActive(true);
        botReward.SetActive(false);

        if (!extra)
            botExtra.SetActive(true);
    }

    public void Continue()
    {
        // With too little money nothing happens and the countdown keeps running. For example, with
        // 25 money and a cost of 20, money drops to 5 and the next continue costs 40.
        if (PlayerPrefs.GetInt("Dinero", 0) >= PlayerPrefs.GetInt("Continues", 10))
        {
            PlayerPrefs.SetInt("Dinero", PlayerPrefs.GetInt("Dinero", 0) - PlayerPrefs.GetInt("Continues", 10));
            txtDinero.text = PlayerPrefs.GetInt("Dinero", 0).ToString();
            PlayerPrefs.SetInt("Continues", PlayerPrefs.GetInt("Continues", 10) * 2);
            panelContinue.SetActive(false);
            continuar = false;
            // Marks the run as continuing before loading the next fight through LoadingScene.
            PlayerPrefs.SetInt("Escapaste", 1);

            PlayerPrefs.SetString("NextScene", "MiBoxer");
            SceneManager.LoadScene("LoadingScene");
        }
    }

    /// <summary>
    /// Sets level, BoxeadorDefinido and the continue cost back to their starting values. Update
    /// calls it when the count runs out, and the menu exits call it during a countdown.
    /// </summary>
    public void Resetea()
    {
        PlayerPrefs.SetInt("level", 0);
        PlayerPrefs.SetInt("BoxeadorDefinido", 0);
        PlayerPrefs.SetInt("Continues", 10);
    }

}//fin class
