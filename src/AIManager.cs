/*
 * Plays the computer's turns in a stone-matching game. It picks two stones per turn from a small
 * memory of stones it has been shown, and that memory forgets. addStone records stones, and play
 * starts a turn. Update then waits the turn delay and selects a first stone from pickMemory. After
 * a further random delay it selects a second stone through secondPlay, and the turn ends. Both
 * picks prefer a remembered stone of the right type and otherwise fall back to pickRandom.
 * setAIMode and setRank set the memory size, and resizing empties the memory.
 */
using UnityEngine;
using System;
[Serializable]
public partial class AIManager : MonoBehaviour
{
    public Table table;
    /// <summary>
    /// Only slots below _current_size are filled. Its length always equals _mem_size, because
    /// setMemSize allocates both together.
    /// </summary>
    public Stone[] _memory;
    private int _mem_size;
    private int _current_size;
    private AI_Mode _mode;
    private bool _playing;
    /// <summary>
    /// The delay from play to the first pick, also reused in the wait before the second pick. play
    /// overwrites the mode's value with a random one between _min_delay and _max_delay.
    /// </summary>
    private float _time_to_play;
    private float _start_time;
    private Stone _first_stone;
    private float _play_delay;
    /// <summary>
    /// True between the first and second pick of a turn; it decides which branch of Update can run.
    /// </summary>
    private bool _played;
    private float _min_delay;
    private float _max_delay;

    public AIManager()
    {
        _mode = AI_Mode.easy;
        _time_to_play = 1.5f;
        _min_delay = 0.5f;
        _max_delay = 1.5f;
    }

    public virtual void Start()
    {
        // Easy mode gives a memory of 8 stones.
        setAIMode(AI_Mode.easy);
    }

    public virtual void Update()
    {
        // The first pick happens once the turn delay has passed, and only while Battle is the only
        // GUI state, so an added layer such as pause holds the AI.
        if (_playing && Time.time - _start_time >= _time_to_play && MainMenu.onlyOnState((int)GUIStates.Battle) && _played == false)
        {
            _first_stone = table.getStone(pickMemory());
            StartCoroutine(table.selectStone(_first_stone.getIndex()));
            // Restarting the clock makes the second branch wait _play_delay plus _time_to_play
            // after the first pick, e.g. 0.8 + 1.0 = 1.8 s.
            _start_time = Time.time;
            _play_delay = UnityEngine.Random.Range(_min_delay, _max_delay);
            _played = true;
        }
        // The second pick ends the turn by clearing _playing and _played, so Update stays idle
        // until play is called again.
        if (Time.time > _start_time + _play_delay + _time_to_play && _played && MainMenu.onlyOnState((int)GUIStates.Battle))
        {
            secondPlay(_first_stone);
            _playing = false;
            _played = false;
        }
    }

    public virtual void secondPlay(Stone first_stone)
    {
        // If stopPlaying ran after the first pick, Update still gets here, but no second stone is
        // selected.
        if (_playing)
        {
            Stone second_stone = table.getStone(searchMatch(first_stone.getStoneType()));
            StartCoroutine(table.selectStone(second_stone.getIndex()));
        }
    }

    public virtual void resetMemory()
    {
        stopPlaying();
        // Reallocating at the same size empties the memory.
        setMemSize(_mem_size);
    }

    public virtual void stopPlaying()
    {
        _playing = false;
    }

    public virtual void play()
    {
        // A call to play in the middle of a turn is ignored, so the turn's timing is not
        // restarted.
        if (!_playing)
        {
            _playing = true;
            _time_to_play = UnityEngine.Random.Range(_min_delay, _max_delay);
            _start_time = Time.time;
        }
    }

    private void setAIMode(AI_Mode mode)
    {
        _mode = mode;
        // Memory size is 2 plus a per-mode amount: 8 for easy, 12 for medium, 19 for hard. Any
        // other mode leaves it at 2.
        int sz = 2;
        if (_mode == AI_Mode.easy)
        {
            sz += 6;
            _time_to_play = 1.0f;
        }
        else if (_mode == AI_Mode.medium)
        {
            sz += 10;
            _time_to_play = 0.7f;
        }
        else if (_mode == AI_Mode.hard)
        {
            sz += 17;
            _time_to_play = 0.5f;
        }
        setMemSize(sz);
    }

    public virtual void setRank(int rank)
    {
        // Even and odd ranks grow memory differently. Rank 4 gives 2 + 2 = 4 slots, rank 5 gives 1
        // + 3 = 4, and rank 3 gives 1 + 2 = 3. Odd ranks use the shorter delay range.
        if (rank%2 == 0)
        {
            setMemSize((int)(2 + rank/2.0f));
            _min_delay = 0.7f;
            _max_delay = 2.0f;
        }
        else
        {
            setMemSize((int)(1 + Mathf.Ceil(rank/2.0f)));
            _min_delay = 0.5f;
            _max_delay = 1.5f;
        }
    }

    private void setMemSize(int sz)
    {
        _mem_size = sz;
        // All remembered stones are dropped.
        _memory = new Stone[_mem_size];
        _current_size = 0;
    }

    public virtual void addStone(Stone stone)
    {
        // Stones are compared by table index, so a stone already remembered never takes a second
        // slot.
        if (hasStone(stone))
        {
            return;
        }
        if (_current_size < _mem_size)
        {
            _memory[_current_size] = stone;
            (_current_size)++;
        }
        else
        {
            // When memory is full, a random slot is overwritten, so the AI forgets an arbitrary
            // stone. The int Range excludes Length, which keeps idx in bounds.
            int idx = UnityEngine.Random.Range(0, _memory.Length);
            _memory[idx] = stone;
        }
    }

    public virtual int searchMatch(stone_type type)
    {
        // Returns the table index of the first remembered, still available stone of the wanted
        // type.
        for (int i = 0; i < _current_size; ++i)
        {
            Stone stone = _memory[i];
            if (stone.getStoneType() == type && stone.isAvailable())
            {
                return stone.getIndex();
            }
        }
        return pickRandom();
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so the table size itself is the bound. A
    /// missing stone returns -1; otherwise it loops until it finds an available stone the AI does
    /// not remember.
    /// </summary>
    public virtual int pickRandom()
    {
        int rnd_idx = default(int);
        Stone rnd_stone = null;
        while (true)
        {
            rnd_idx = UnityEngine.Random.Range(0, table.getTableSize());
            rnd_stone = table.getStone(rnd_idx);
            // Unity's object-to-bool conversion is false for a null or destroyed stone.
            if (!rnd_stone)
            {
                return -1;
            }
            if (rnd_stone.isAvailable() && hasStone(rnd_stone) == false)
            {
                break;
            }
        }
        return rnd_stone.getIndex();
    }

    public virtual int pickMemory()
    {
        // Looks for a pair inside memory. For each available remembered stone, hasMatch finds
        // another remembered stone of the same type, and that partner's table index is returned.
        for (int i = 0; i < _current_size; ++i)
        {
            if (_memory[i].isAvailable())
            {
                int match_idx = hasMatch(_memory[i].getIndex(), _memory[i].getStoneType());
                if (match_idx > 0)
                {
                    return _memory[match_idx].getIndex();
                }
            }
        }
        return pickRandom();
    }

    /// <summary>
    /// Returns a memory slot, not a table index, or -1 if none is found. Entries with the same
    /// table index as idx are skipped, so a stone is never paired with itself.
    /// </summary>
    public virtual int hasMatch(int idx, stone_type type)
    {
        for (int i = 0; i < _current_size; ++i)
        {
            Stone stone = _memory[i];
            if (idx != stone.getIndex() && type == stone.getStoneType())
            {
                return i;
            }
        }
        return -1;
    }

    public virtual int pickRandomMemory()
    {
        int rnd_idx = default(int);
        Stone stone = null;
        // Makes up to _current_size random draws from memory before falling back to pickRandom.
        for (int i = 0; i < _current_size; ++i)
        {
            rnd_idx = UnityEngine.Random.Range(0, _current_size - 1);
            stone = _memory[rnd_idx];
            if (stone.isAvailable())
            {
                return stone.getIndex();
            }
        }
        return pickRandom();
    }

    public virtual bool hasStone(Stone stone)
    {
        int i = 0;
        while (i < _current_size)
        {
            Stone other = _memory[i];
            // Identity is decided by table index, not by object reference.
            if (stone.getIndex() == other.getIndex())
            {
                return true;
            }
            ++i;
        }
        return false;
    }

    public virtual void Main()
    {
    }
}
