using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

public class GameObjLinkNode
{
    public GameObj obj = null; //: The GameObj in the linked list
    public GameObjLinkNode prev = null;
    public GameObjLinkNode next = null;
    public int num = 0;

    public GameObjLinkNode(GameObj newObj)
    {
        obj = newObj;
        num = 0;
        prev = null;
        next = null;
    }
}

public class GameObjLinkList
{
    public GameObjLinkNode head = null;
    public GameObjLinkNode tail = null;

    public GameObjLinkList() //: Constructor
    {
        head = null;
        tail = null;
    }

    /// <summary>
    /// Matches by id rather than by reference, and skips nodes whose obj is null.
    /// </summary>
    public bool ObjInList(GameObj checkObj)
    {
        if (checkObj == null) { return false; }
        GameObjLinkNode curNode = head;
        while (curNode != null)
        {
            if (curNode.obj != null)
            {
                if (curNode.obj.id == checkObj.id)
                {
                    return true; //: This obj is in the list!
                }
            }
            curNode = curNode.next;
        }
        return false;
    }

    public GameObjLinkNode AddNewObj(GameObj newObj, int currentMade) //: This adds a live obj
    {
        GameObjLinkNode curNode = new GameObjLinkNode(newObj);
        curNode.num = currentMade;
        AddOldNode(curNode);
        return curNode;
    }

    /// <summary>
    /// Appends at the tail; the node's own next link is not cleared, so it must come in already
    /// detached.
    /// </summary>
    public GameObjLinkNode AddOldNode(GameObjLinkNode node)
    {
        if (head == null) //: The list is empty
        {
            head = node;
            tail = node;
        }
        else //: The list is not empty.
        {
            tail.next = node;
            node.prev = tail;
            tail = node;
        }
        return node;
    }

    /// <summary>
    /// Returns false only for null. It does not check that the node belongs to this list.
    /// </summary>
    public bool Remove(GameObjLinkNode node)
    {
        if (node != null)
        {
            // When the head leaves, the new head's prev link is not cleared and tail is not
            // updated here.
            if (head == node)
            {
                head = head.next;
                node.prev = null;
                node.next = null;
            }
            else
            {
                if (node == tail)
                {
                    tail = node.prev;
                }
                if (node.next != null)
                    node.next.prev = node.prev;
                if (node.prev != null)
                    node.prev.next = node.next;
                
                node.prev = null;
                node.next = null;
            }		
            return true;
        }
        return false;
    }

    /// <summary>
    /// Detaches nodes one by one so each one's links are cleared.
    /// </summary>
    public void RemoveAll()
    {
        while (head != null)
        {
            Remove(head);
        }
    }
}

/// <summary>
/// A fixed set of cue slots so the same looping sound can play up to max times at once.
/// </summary>
public class LoopingCues
{
    protected int max;
    protected string cueName;

    public int Max
    {
        get { return max; }
    }
    private Cue[] cues;
    private int cueIndex; //: The index to the starting element. 
    public int CueIndex
    {
        get { return cueIndex; }
    }

    public LoopingCues(int newMax, string newCueName)
    {
        max = newMax;
        cues = new Cue[max];
        cueName = newCueName;
        cueIndex = -1;
    }


    /// <summary>
    /// Reuses the first slot that is empty or has stopped; if every slot is busy the new sound is
    /// dropped.
    /// </summary>
    public void NewSound(GameObj parent)
    {
        if (PorkGame.debugSoundOn)
        {
                for (int i = 0; i < cues.Length; i++)
                {
                    if ((cues[i] == null) || (!cues[i].IsPlaying))
                    {
                        cues[i] = parent.PlaySoundFull(cueName);
                        if (i > cueIndex) cueIndex = i;
                        break;
                    }
                }
        }
    }

    /// <summary>
    /// Stops at cueIndex and steps back one. NewSound raises cueIndex to the highest slot it has
    /// filled, so calls down to -1 stop every cue; with none started this does nothing.
    /// </summary>
    public void DeleteSound()
    {
        if (cueIndex >= 0)
        {
            cues[cueIndex].Stop(AudioStopOptions.AsAuthored);
            cueIndex--;
        }
    }
}

/// <summary>
/// Object pool: nodes move between the live and dead lists instead of being created and freed.
/// </summary>
public class ManyList //: Contains both a live and dead list.
{
    private GameObjLinkList live;
    private GameObjLinkList dead;

    protected int currentMade = 0;
    public int CurrentMade
    {
        get { return currentMade; }
    }

    protected int currentLiving = 0;
    public int CurrentLiving
    {
        get { return currentLiving; }
    }

    public GameObjLinkList Live
    {
        get { return live; }
    }

    public GameObjLinkList Dead
    {
        get { return dead; }
    }

    public ManyList()
    {
        currentMade = 0;
        live = new GameObjLinkList();
        dead = new GameObjLinkList();
    }

    /// <summary>
    /// Returns null when the pool is empty, and the caller must then make one with AddNewObj. The
    /// same node object moves to the live tail.
    /// </summary>
    public GameObj GetNew()
    {
        if (dead.head != null)
        {
            GameObjLinkNode curNode = dead.head;
            Transfer(dead.head, dead, live);
            currentLiving++;
            return curNode.obj;
        }
        return null; //: no dead objects to give
    }

    /// <summary>
    /// The node must be on the live list. currentLiving goes down even when it is already zero.
    /// </summary>
    public void Die(GameObjLinkNode node) //: The game just calls this function and the manager decides to alter the list that the object is in.  
    { //: With linked list's the manager will remove it from the live list and put it right back on the end of the dead list.
        if (currentLiving <= 0)
        { 
            if (node.obj != null)
            {
            }
        }
        Transfer(node, live, dead);
        currentLiving--;
    }

    /// <summary>
    /// Every live node moves to the dead list in order, and the count drops to zero in one step.
    /// </summary>
    public void DieAll()
    {
        GameObjLinkNode curNode = live.head;
        while (live.head != null) //: cycle through his list, killing them all
        {
            curNode = live.head;
            Transfer(curNode, live, dead);
        }
        currentLiving = 0;
    }

    /// <summary>
    /// currentMade keeps rising across the pool's life and is stored on the node as its creation
    /// number.
    /// </summary>
    public GameObjLinkNode AddNewObj(GameObj newObj)
    {
        GameObjLinkNode newObjNode = live.AddNewObj(newObj, currentMade);
        currentMade++;
        currentLiving++;
        return newObjNode;
    }

    /// <summary>
    /// The node is added to destList even when Remove reports failure.
    /// </summary>
    protected bool Transfer(GameObjLinkNode node, GameObjLinkList sourceList, GameObjLinkList destList)
    {
        bool removeSuccess = sourceList.Remove(node);
        destList.AddOldNode(node);
        return removeSuccess;
    }

    public void ObjDraw(SpriteBatch batch)
    {
        GameObjLinkNode curNode = live.head;
        while (curNode != null) //: cycle through alive objects
        {
            curNode.obj.Draw(batch);
            curNode = curNode.next;
        }
    }

    public void ObjUpdate(FrameTime frameTime, int newThreadIndex)
    {
        GameObjLinkNode curNode = live.head;
        while (curNode != null) //: cycle through alive objects
        {
            curNode = curNode.next;
        }
    }

    /// <summary>
    /// Clears object references, then unlinks the nodes. Live and Dead are null afterwards, so the
    /// pool can't be used again.
    /// </summary>
    public void ObjDelete()
    {
        GameObjLinkNode curNode = live.head;
        while (curNode != null) //: cycle through alive objects
        {
            if (curNode.obj != null)
            {
                curNode.obj = null;
            }
            curNode = curNode.next;
        }
        live.RemoveAll();
        live = null;

        curNode = dead.head;
        while (curNode != null) //: cycle through dead objects
        {
            if (curNode.obj != null)
            {
                curNode.obj = null;
            }
            curNode = curNode.next;
        }
        dead.RemoveAll();
        dead = null;
    }
}
