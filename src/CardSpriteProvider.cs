/*
 * Cuts the selected card sheet texture into sprites and hands them out: 52 faces in four rows of
 * 13, two extra faces, the card back, two holder images, 16 UI button icons and a backdrop tile.
 * Awake loads the sheet index from PlayerPrefs; SetTextureIndex re-cuts every sprite, broadcasts
 * CardTextureChanged to this object and its children so they fetch the new sprites, and saves the
 * index.
 */
using UnityEngine;

public class CardSpriteProvider : MonoBehaviour
{
    [SerializeField] Texture2D[] itsCardTextures;

    /// <summary>
    /// Indexed [suit][number]; suit 4 holds only two sprites.
    /// </summary>
    Sprite[][] itsSuits;
    Sprite[] itsUiButton = new Sprite[16];

    Sprite itsBack;
    Sprite itsHolderN;
    Sprite itsHolderR;
    Sprite itsBackdrop;

    int itsTextureIndex;

    const string itsPrefsKey = "UserPrefs_CardTextureIndex";

    private void Awake()
    {
        itsSuits = new Sprite[5][];
        itsSuits[0] = new Sprite[13];
        itsSuits[1] = new Sprite[13];
        itsSuits[2] = new Sprite[13];
        itsSuits[3] = new Sprite[13];
        itsSuits[4] = new Sprite[2];

        // Sheet 0 is used when nothing has been saved.
        itsTextureIndex = PlayerPrefs.GetInt(itsPrefsKey, 0);

        MakeSprites(itsCardTextures[itsTextureIndex]);
    }

    void MakeSprites(Texture2D theBaseTexture)
    {
        Rect theRect;
        var thePivot = new Vector2(0.5f, 0.5f);

        for (int theY = 0; theY < 4; theY++)
        {
            for (int theX = 0; theX < 13; theX++)
            {
                // Faces are 118 by 162 pixels on a 128 by 168 grid counted down from y 860; row 1,
                // column 2 starts at (258, 692). At 200 pixels per unit a card is 0.59 by 0.81
                // units.
                theRect = new Rect(2 + theX * 128, 860 - theY * 168, 118, 162);
                itsSuits[theY][theX] = Sprite.Create(theBaseTexture, theRect, thePivot, 200f);
            }
        }

        itsSuits[4][0] = Sprite.Create(theBaseTexture, new Rect(1666, 860, 118, 162), thePivot, 200f);
        itsSuits[4][1] = Sprite.Create(theBaseTexture, new Rect(1666, 692, 118, 162), thePivot, 200f);

        itsBack = Sprite.Create(theBaseTexture, new Rect(1666, 356, 118, 162), thePivot, 200f);
        itsHolderR = Sprite.Create(theBaseTexture, new Rect(1794, 860, 118, 162), thePivot, 200f);
        itsHolderN = Sprite.Create(theBaseTexture, new Rect(1794, 692, 118, 162), thePivot, 200f);

        for (int theY = 0; theY < 4; theY++)
        {
            for (int theX = 0; theX < 4; theX++)
            {
                // The index runs down each 64-pixel column first: index 5 (theY 1, theX 1) cuts
                // the 60-pixel square at (66, 130).
                int theIndex = theY * 4 + theX;
                theRect = new Rect(2 + theY * 64, 194 - theX * 64, 60, 60);
                itsUiButton[theIndex] = Sprite.Create(theBaseTexture, theRect, thePivot, 200f);
            }
        }

        itsBackdrop = Sprite.Create(theBaseTexture, new Rect(1920, 0, 128, 128), thePivot, 100f);
    }

    public void SetTextureIndex(int theValue)
    {
        // Only values below the sheet count are applied; others leave sprites and the saved index
        // unchanged.
        if (theValue < itsCardTextures.Length)
        {
            itsTextureIndex = theValue;

            MakeSprites(itsCardTextures[itsTextureIndex]);

            BroadcastMessage("CardTextureChanged", SendMessageOptions.DontRequireReceiver);

            PlayerPrefs.SetInt(itsPrefsKey, itsTextureIndex);
        }
    }

    public int RefTextureIndex()
    {
        return itsTextureIndex;
    }

    public Sprite GetCardFace(int theIndexS, int theIndexN)
    {
        return itsSuits[theIndexS][theIndexN];
    }

    public Sprite GetCardBack()
    {
        return itsBack;
    }

    public Sprite GetHolderN()
    {
        return itsHolderN;
    }

    public Sprite GetHolderR()
    {
        return itsHolderR;
    }

    public Sprite[] GetUiButtonTable()
    {
        return itsUiButton;
    }

    public Sprite GetBackdrop()
    {
        return itsBackdrop;
    }
}
