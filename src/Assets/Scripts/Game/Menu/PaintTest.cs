/*
 * Paints decals for good onto a grid of textures laid over this UI rectangle. Start cuts the
 * rectangle into TileX by TileY transparent textures, each shown through its own child sprite.
 * DrawDecal queues a texture at a world position when it touches the rectangle. Each Update
 * renders the queue into one column of tiles on the GPU, reads the result back and moves on to the
 * next column. Entries that were painted are removed only after a full pass over the columns.
 */
using System.Collections.Generic;
using UnityEngine;

public struct DrawnObject
{
    public Texture TextureToDraw;
    public Vector3 PositionToDraw;
    public bool isDelete;
    public DrawnObject(Texture TextureToDraw, Vector3 PositionToDraw, bool isDelete = false)
    {
        this.TextureToDraw = TextureToDraw;
        this.PositionToDraw = PositionToDraw;
        this.isDelete = isDelete;
    }

    public void SetDelete(bool isdel)
    {
        this.isDelete = isdel;
    }
}

public class PaintTest : MonoBehaviour
{
    public int TileX = 1;
    public int TileY = 1;
    public Sprite SprToDraw;
    int ObjectWidth, ObjectHeight;
    private Texture2D[,] TileMap;
    private Transform[,] TileMapObjects;
    int TileWidth;
    int TileHeight;
    GameObject TileObject;

    int StartX;
    int StartY;

    public Material material;

    List<Vector2> TilesToRefresh;

    List<DrawnObject> DrawsList;
    int DrawsListIndex;
    int DrawsInTile;
    // Start is called before the first frame update
    void Start()
    {
        ObjectWidth = (int)GetComponent<RectTransform>().rect.width;
        ObjectHeight = (int)GetComponent<RectTransform>().rect.height;
        StartX = (int)transform.position.x - ObjectWidth / 2;
        StartY = (int)transform.position.y - ObjectHeight / 2;
        TileMap = new Texture2D[TileX, TileY];

        // Integer division drops the remainder: a width of 1000 with TileX 3 gives 333-wide tiles
        // and leaves a 1-unit gap at the right.
        TileWidth = ObjectWidth / TileX;
        TileHeight = ObjectHeight / TileY;
        TileMapObjects = new Transform[TileX, TileY];

        TilesToRefresh = new List<Vector2>();
        Color[] fillColorArray = new Color[TileWidth * TileHeight];
        for (int pix = 0; pix < fillColorArray.Length; pix++)
        {
            fillColorArray[pix] = Color.clear;
        }
        for (int TexX = 0; TexX < TileX; TexX++)
        {
            for (int TexY = 0; TexY < TileY; TexY++)
            {
                TileMap[TexX, TexY] = new Texture2D(TileWidth, TileHeight, TextureFormat.ARGB32, false);
                TileMap[TexX, TexY].SetPixels(fillColorArray);

                TileObject = new GameObject("TileObj(" + TexX.ToString() + "," + TexY.ToString() + ")");
                // With a zero pivot and 1 pixel per unit, each tile sprite's bottom-left corner
                // sits here. Tile (x, y) therefore starts x*TileWidth and y*TileHeight from the
                // rectangle's bottom-left.
                TileObject.transform.position = transform.position - new Vector3(ObjectWidth, ObjectHeight) * 0.5f + new Vector3(TexX * TileWidth, TexY * TileHeight);
                TileObject.AddComponent<SpriteRenderer>();
                TileObject.transform.SetParent(transform);
                TileObject.GetComponent<SpriteRenderer>().sprite = Sprite.Create(TileMap[TexX, TexY], new Rect(0.0f, 0.0f, TileWidth, TileHeight), Vector2.zero, 1f);
                TileMapObjects[TexX, TexY] = TileObject.transform;
                TileMap[TexX, TexY].Apply();
            }
        }
        DrawsList = new List<DrawnObject>();
    }

    // Update is called once per frame
    void Update()
    {
        DrawsInTile = 0;
        // DrawsListIndex walks the columns; after the last one it restarts at 0 and drops the
        // entries already painted.
        if (DrawsListIndex >= TileMap.GetLength(0))
        {
            DrawsListIndex = 0;
            for (int i = DrawsList.Count - 1; i >= 0; i--)
            {
                if (DrawsList[i].isDelete)
                {
                    DrawsList.RemoveAt(i);
                }
            }
        }
        if (DrawsList.Count > 0)
        {

            GL.PushMatrix();
            // Sets pixel coordinates over one tile, with the origin at the top-left and y growing
            // downwards, to match the temporary render texture.
            GL.LoadPixelMatrix(0, TileWidth, TileHeight, 0);
            RenderTexture tmp = RenderTexture.GetTemporary(
                  TileWidth,
                  TileHeight,
                  0,
                  RenderTextureFormat.ARGB32);
            // Copies the current tile (row 0 of the column) into the render texture, so new decals
            // are drawn over what is already painted.
            Graphics.Blit(TileMap[DrawsListIndex, 0], tmp);
            RenderTexture.active = tmp;
            for (int i = 0; i < DrawsList.Count; i++)
            {
                // An entry is drawn when its left or right edge falls in (tileLeft, tileRight].
                // With StartX 0 and TileWidth 100, a 40-wide decal at x 190 has edges at 170 and
                // 210, so it is drawn in columns 1 and 2.
                if ((DrawsList[i].PositionToDraw.x - DrawsList[i].TextureToDraw.width / 2 > StartX + DrawsListIndex * TileWidth && DrawsList[i].PositionToDraw.x - DrawsList[i].TextureToDraw.width / 2 <= StartX + (DrawsListIndex + 1) * TileWidth)
                  || (DrawsList[i].PositionToDraw.x + DrawsList[i].TextureToDraw.width / 2 > StartX + DrawsListIndex * TileWidth && DrawsList[i].PositionToDraw.x + DrawsList[i].TextureToDraw.width / 2 <= StartX + (DrawsListIndex + 1) * TileWidth))
                {
                    DrawsInTile++;
                    // x is made relative to the tile's left edge, and y is flipped from world-up
                    // to the top-down pixel matrix.
                    Graphics.DrawTexture(new Rect(DrawsList[i].PositionToDraw.x - (StartX + DrawsListIndex * TileWidth) - DrawsList[i].TextureToDraw.width / 2
                      , StartY + ObjectHeight - DrawsList[i].PositionToDraw.y - DrawsList[i].TextureToDraw.height / 2, DrawsList[i].TextureToDraw.width, DrawsList[i].TextureToDraw.height), DrawsList[i].TextureToDraw);
                    // Elements of a List of structs come back as copies, so the entry is replaced
                    // rather than calling SetDelete on it.
                    DrawsList[i] = new DrawnObject(DrawsList[i].TextureToDraw, DrawsList[i].PositionToDraw, true);
                }
            }
            if (DrawsInTile > 0)
            {
                // The slow read-back and upload run only when something was drawn into this
                // column.
                TileMap[DrawsListIndex, 0].ReadPixels(new Rect(0, 0, TileWidth, TileHeight), 0, 0, true);
                TileMap[DrawsListIndex, 0].Apply();
            }
            GL.PopMatrix();
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(tmp);
        }
        DrawsListIndex++;
    }

    public void DrawDecal(Vector3 Position, Texture2D tex)
    {
        // Queues the decal only if its box overlaps the painted rectangle.
        if (Position.x + tex.width / 2 > StartX && Position.x - tex.width / 2 < StartX + ObjectWidth&& Position.y - tex.height / 2 < StartY + ObjectHeight&& Position.y + tex.height / 2 > StartY)
        {
            DrawsList.Add(new DrawnObject(tex, Position, false));
        }
    }
    /// <summary>
    /// Lerps by 1 - src.a: an opaque source gives src, and a fully transparent one gives dest.
    /// </summary>
    static Color _AlphaBlend(Color src, Color dest)
    {
        return Color.Lerp(src, dest, 1 - src.a);
    }
}
