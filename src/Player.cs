/*
 * Ball behaviour: touching an object tagged "obs_" while the game is playing ends the game. ptId
 * records the ball's cell in a four-column grid, either from its world position or after snapping
 * it to the tile grid.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour 
{
    public bool isCheck;
    public bool aleadyAdd;
    public ArrayList collide_objs;

    /// <summary>
    /// 这里是 当前球的0～16的编号
    /// </summary>
    public int ptId = -1;

    // Use this for initialization
	void Start () 
    {
        collide_objs = new ArrayList(3);
	}

    /// <summary>
    /// 碰撞事件
    /// </summary>
    void addCollideObj(GameObject obj)
    {
        if (collide_objs.Contains(obj)) return;

        collide_objs.Add(obj);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if  (Game.state!=Game.States.playing) return;

        switch (collision.gameObject.tag)
        { 
            case "obs_":
            {
                Game.instance.end();
                break;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (Game.state != Game.States.playing) return;

        switch (obj.gameObject.tag)
        { 
            case "obs_":
            {
                break;
            }
        }
    }

    void setPtId()
    {
        // Cells here are 0.8 world units wide, so (1.7, 0.9) gives x 2, y 1 and ptId 1*4+2 = 6.
        int x = (int)(transform.position.x * 10) / 8;
        int y = (int)(transform.position.y * 10) / 8;
        this.ptId = y * 4 + x;
    }

    void stopMove()
    {
        Vector2 pt = transform.localPosition;

        // Adding 0.4 before truncating snaps to the nearest cell when tile_w is 0.8: x 1.3 gives
        // 1.7/0.8 = 2.125, which becomes cell 2 and is placed at 1.6. Velocity is zeroed after the
        // snap.
        int new_x = (int)((pt.x + 0.4f) / Game.tile_w);
        float x = new_x * Game.tile_w;

        int new_y = (int)((pt.y + 0.4f) / Game.tile_w);
        float y = new_y * Game.tile_w;

        this.ptId = new_y * 4 + new_x;
        transform.localPosition = new Vector2(x, y);
        print("stop pt=" + transform.localPosition);
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}
