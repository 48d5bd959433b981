/*
 * Sets its SpriteRenderer to one of five assigned sprites by id and then removes this component,
 * so setSprite takes effect once per object.
 */
using UnityEngine;

public class setInnerIceCreamEMOpemCLose : MonoBehaviour
{
    public Sprite iceCream1;
    public Sprite iceCream2;
    public Sprite iceCream3;
    public Sprite iceCream4;
    public Sprite iceCream5;

    /// <summary>
    /// An id outside 1 to 5 leaves the sprite unchanged but still removes the component.
    /// </summary>
    public void setSprite(int id){
        if(id == 1){
            GetComponent<SpriteRenderer>().sprite = iceCream1;
        }else if(id == 2){
            GetComponent<SpriteRenderer>().sprite = iceCream2;
        }else if(id == 3){
            GetComponent<SpriteRenderer>().sprite = iceCream3;
        }else if(id == 4){
            GetComponent<SpriteRenderer>().sprite = iceCream4;
        }else if(id == 5){
            GetComponent<SpriteRenderer>().sprite = iceCream5;
        }
        Destroy(GetComponent<setInnerIceCreamEMOpemCLose>());
    }
}
