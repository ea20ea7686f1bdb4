/*
 * Holds one player's profile (name, rank, experience within the current rank, colour and avatar),
 * loading it from DataIO in Start and writing it back through save. addExperience and
 * subExperience roll the rank up or down using GameManager.getNextRankExp and save at once.
 * getLastExperience hands out the pre-change value once and then resets it.
 */
using UnityEngine;

[System.Serializable]
public class Player : MonoBehaviour {

	private string warName;
	private int rank = 1;
	private int experience;
	private int avatar;
	private int _lastExperience;
	private bool _expChanged;

	public DataIO data;
	
	public Color color = Color.red;
	
	public Players pid;

	public bool leveled = false;
	
	public virtual void Start () {
		if(data == null) return;
		data.getFileInfo();
		long xp = data.getFileXP();
		string level = data.getFileRank();
		string name = data.getFileName();
		string myColor = data.getFileColor();
		string playerClass = data.getFilePlayerClass();
		
		long sfxSound = data.getSFXSound();
		long musicSound = data.getMusicSound();
		experience = (int) xp;
		// An empty or missing rank defaults to 1; int.Parse throws on non-numeric text.
		rank = level != null && level != System.String.Empty ? int.Parse(level) : 1;
		warName = name != null ? name : System.String.Empty;
		
		// Colours are stored as Color.ToString() text and matched as strings; a missing value
		// gives red, and an unrecognised one leaves color unchanged.
		if(myColor == null || myColor == Color.red.ToString()) {
			color = Color.red;
		}
		if (myColor == Color.green.ToString()) {
			color = Color.green;
		} 
		if (myColor == Color.blue.ToString()) {
			color = Color.blue;
		}

		// A stored sound value of 0 means muted, and music starts only when it is not muted.
		if(sfxSound == 0) {
			OptionsManager.muteSFX();
		}

		if(musicSound == 0) {
			OptionsManager.muteMusic();
		} else {
			MusicManager.playBackgroundMusic();
		}

		avatar = playerClass != null && playerClass != System.String.Empty ? int.Parse(playerClass) : 0;

		// When no rank was stored, the defaults set above are written out.
		if(level == null) {
			save ();
		}
	}
	
	/// <summary>
	/// Rank and avatar are saved as strings and the sound settings as not-muted flags, the forms
	/// Start reads back.
	/// </summary>
	public virtual void save() {
		if(data != null)
			data.updateInfo(
			experience, 
			rank + System.String.Empty,
			warName,
			color.ToString(),
			avatar + System.String.Empty,
			!OptionsManager.isSFXMuted(),
			!OptionsManager.isMusicMuted())
				;
	}

	// GETTERS AND SETTERS
	public virtual Players getID() {
		return pid;
	}

	public virtual void setID(Players id) {
		this.pid = id;
	}

	public virtual Color getColor() {
		// The badass avatar always shows magenta, whatever the saved colour is.
		return avatar == (int)AvatarType.badass ? Color.magenta : color;
	}

	public virtual Player setColor(Color color) {
		this.color = color;
		return this;
	}
	
	public virtual string getName() {
		return warName;
	}
	
	public virtual Player setName(string warName) {
		this.warName = warName;
		return this;
	}
	
	public virtual int getRank() {
		return rank;
	}
	
	public virtual Player setRank(int rank) {
		this.rank = rank;
		return this;
	}
	
	public virtual int getExperience() {
		return this.experience;
	}
	
	public virtual Player setExperience(int exp) {
		this.experience = exp;
		return this;
	}
	
	/// <summary>
	/// At most one rank is gained per call: if getNextRankExp(3) is 100, rank 3 with 90 plus 30
	/// becomes rank 4 with 20, leveled is set and the last-experience marker restarts at 0.
	/// </summary>
	public virtual void addExperience(int exp) {
		this.leveled = false;
		this._expChanged = true;
		this._lastExperience = this.experience;
		this.experience = this.experience + exp;
		int next = GameManager.getNextRankExp(this.rank);
		if(this.experience >= next) {
			this.experience = this.experience - next;
			this.rank +=1;
			this.leveled = true;
			this._lastExperience = 0;
		}
	    // Rank is clamped at 20 after the roll-over, while the leftover experience is kept.
	    if(this.rank > 20)
		 	this.rank = 20;
		this.save();
	}

	/// <summary>
	/// exp is rounded first; dropping below zero lowers the rank and borrows its threshold, so rank
	/// 4 with 20 losing 30 becomes rank 3 with getNextRankExp(3) - 10, and the marker is set to
	/// that plus 30.
	/// </summary>
	public virtual void subExperience(float exp) {
		this.leveled = false;
		this._lastExperience = this.experience;
		this._expChanged = true;
		this.experience = (int)(this.experience - Mathf.Round(exp));
		if(this.experience < 0) {
			this.rank --;
			this.experience = GameManager.getNextRankExp(this.rank) + this.experience;
			this._lastExperience = (int) (this.experience + Mathf.Round(exp));
		}
	    // Dropping below rank 1 reaches 0, which resets to rank 1 with no experience.
	    if(this.rank == 0) {
			this.rank = 1;
			this.experience = 0;
			this._lastExperience = 0;
		}
		this.save();
	}

	/// <summary>
	/// Returns the value from before the last add or sub once; later calls without a new change
	/// return the current experience, since the marker is reset here.
	/// </summary>
	public virtual int getLastExperience() {
		int ret = this._lastExperience;
		if(!this._expChanged) ret = this.experience;
		this._expChanged = false;
		this._lastExperience = this.experience;
		return ret;
	}

	public virtual int getAvatar() {
		return this.avatar;
	}

	public virtual Player setAvatar(int ava) {
		this.avatar = ava;
		return this;
	}

	public virtual bool hasLeveled() {
		return this.leveled;
	}

	public virtual void levelUp() {
		this.leveled = false;
	}
	
}
