/*
 * Draws a full-screen loading poster chosen from player one's color and avatar.
 */
using UnityEngine;
using System;
[Serializable]
public partial class PosterGUI : MonoBehaviour
{
    private GameManager gameManager;
    private Player player;

    public virtual void Awake()
    {
        // A MainMenu is needed on the same GameObject; gameManager and player one are cached once
        // here.
        MainMenu mainMenu = GetComponent<MainMenu>();
        gameManager = mainMenu.gameManager;
        player = gameManager.getPlayer(Players.P1);
    }

    public virtual void posterGUI()
    {
        string image_name = "poster_1";
        Color player_color = player.getColor();
        // Red gives poster_3, green gives poster_2, and blue or any other color gives poster_1.
        if (player_color == Color.red)
        {
            image_name = "poster_3";
        }
        else if (player_color == Color.green)
        {
            image_name = "poster_2";
        }
        else if (player_color == Color.blue)
        {
            image_name = "poster_1";
        }
        // The badass avatar overrides whatever the color chose.
        image_name = ((player.getAvatar() == (int)AvatarType.badass) ? "poster_4" : image_name);
        GUI.DrawTexture(new Rect(0, 0, 960, 540), ((Texture)(Resources.Load("Guis/loading/" + image_name))));
    }

    public virtual void Main()
    {
    }
}
