using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Copies GM.Puzzle into the three draggable pieces and their images; slot i always maps to DAD[i]
/// and PuzzleImages[i].
/// </summary>
public class generatePuzzlePiece : MonoBehaviour
{
    public GameManager GM;

    public Image[] PuzzleImages;


    public DragAndDrop[] DAD;

    public void OnEnable()
    {
        DAD[0].PuzzleNB = 0;//invoquation des variantes du pricipale qui sont déplacable
        DAD[1].PuzzleNB = 1;
        DAD[2].PuzzleNB = 2;
        // A value of 0 shows PuzzleSprite[0], the empty sprite, so PuzzleSprite needs one more
        // entry than there are effects.
        PuzzleImages[0].sprite = GM.PuzzleSprite[GM.Puzzle[0]]; //image en fonction du numero de la variante et du numero du GM.Puzzle du nombre PuzzleEffect
        PuzzleImages[1].sprite = GM.PuzzleSprite[GM.Puzzle[1]]; //image en fonction du numero de la variante et duvde la pičce
        PuzzleImages[2].sprite = GM.PuzzleSprite[GM.Puzzle[2]];//image en fonction du numero de la variante et de du GM.Puzzle du nombre PuzzleEffect
        DAD[0].PuzzleEffect = GM.Puzzle[0];//association des variantes avec l'emplacement de la pičce.
        DAD[1].PuzzleEffect = GM.Puzzle[1];
        DAD[2].PuzzleEffect = GM.Puzzle[2];
    }
    /// <summary>
    /// Same as OnEnable; it is called after a purchase to show the new contents without turning the
    /// object off and on again.
    /// </summary>
    public void genere()
    {
        DAD[0].PuzzleNB = 0;//invoquation des variantes du pricipale qui sont déplacable
        DAD[1].PuzzleNB = 1;
        DAD[2].PuzzleNB = 2;
        PuzzleImages[0].sprite = GM.PuzzleSprite[GM.Puzzle[0]];//image en fonction du numero de la variante et du numero du GM.Puzzle du nombre PuzzleEffect
        PuzzleImages[1].sprite = GM.PuzzleSprite[GM.Puzzle[1]];//image en fonction du numero de la variante et du GM.Puzzle du nombre PuzzleEffect
        PuzzleImages[2].sprite = GM.PuzzleSprite[GM.Puzzle[2]];//image en fonction du numero de la variante et du GM.Puzzle du nombre PuzzleEffect
        DAD[0].PuzzleEffect = GM.Puzzle[0];//association des variantes avec l'emplacement de la pičce.
        DAD[1].PuzzleEffect = GM.Puzzle[1];
        DAD[2].PuzzleEffect = GM.Puzzle[2];
    }
}
