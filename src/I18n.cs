/*
 * Translates keys into Portuguese or English strings, either display text or language-specific
 * resource paths, based on the device's system language. T is the entry point: it reads the
 * language and gets the matching table from getDictionary, which builds both static tables on
 * first use. It then fills numbered #n placeholders from its extra arguments through replacer.
 * Keys missing from the table come back as they are.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class I18n : MonoBehaviour {
	/// <summary>
	/// Static key-to-string tables shared by every caller; init gives both the same keys, and they
	/// stay null until it runs.
	/// </summary>
	static Hashtable pt;
	static Hashtable en;

	/// <summary>
	/// Creates fresh tables on each call, so running it again rebuilds them instead of adding
	/// duplicate keys, which Hashtable.Add would reject.
	/// </summary>
	private static void init() {
		pt = new Hashtable();
		pt.Add("army_color", "Exército");
		pt.Add("single_player", "1 Jogador");
		pt.Add("multiplayer", "2 Jogadores");

		pt.Add("options", "Opcões");
		pt.Add("credits", "Créditos");

		// #1 and #2 mark where replacer inserts T's first and second extra arguments.
		pt.Add("click_to_start", "Turno de #1");
		pt.Add("victory_phrase", "Vitória de #1 #2");
		pt.Add("earn_exp", "Recebe #1 pontos de experiência");
		pt.Add("exp", "Exp");
		pt.Add("promoted", "Você foi promovido!");

		pt.Add("back", "Voltar");
		pt.Add("resume", "Continuar");
		pt.Add("continue", "Continuar");
		pt.Add("exit", "Sair");
		pt.Add("leave", "Deseja Sair?");
		pt.Add("yes", "Sim");
		pt.Add("no", "Não");



		// PATENTES
		pt.Add("rank_1", "Soldado");
		pt.Add("rank_2", "Soldado 1a classe");
		pt.Add("rank_3", "Especialista");
		pt.Add("rank_4", "Cabo");
		pt.Add("rank_5", "Sargento");
		pt.Add("rank_6", "Sargento mor");
		pt.Add("rank_7", "Sgt de 1a classe");
		pt.Add("rank_8", "Sargento mestre");
		pt.Add("rank_9", "Primeiro sargento");
		pt.Add("rank_10", "Comandante");
		pt.Add("rank_11", "Cmdt sargento mor");
		pt.Add("rank_12", "Segundo tenente");
		pt.Add("rank_13", "Primeiro tenente");
		pt.Add("rank_14", "Capitão");
		pt.Add("rank_15", "Major");
		pt.Add("rank_16", "Tenente coronel");
		pt.Add("rank_17", "Coronel");
		pt.Add("rank_18", "Brigadeiro general");
		pt.Add("rank_19", "Major general");
		pt.Add("rank_20", "General");

		// SFX Speechs
		pt.Add("cpt_fab_1", "SFX/FX/unicorn_muito_bem");
		pt.Add("cpt_fab_2", "SFX/FX/unicorn_poderoso");
		pt.Add("cpt_fab_3", "SFX/FX/unicorn_finalmente");
		pt.Add("cpt_fab_4", "SFX/FX/unicorn_garanto");
		pt.Add("cpt_fab_5", "SFX/FX/unicorn_heyheyhey");
		pt.Add("cpt_fab_6", "SFX/FX/unicorn_oh_yeah");
		pt.Add("cpt_fab_7", "SFX/FX/unicorn_oh_yeah");

		pt.Add("nex", "PRÓX.");
		pt.Add("prev", "ANT.");
		// Tutorial pages, the rank chart and poster names also differ by language, so T returns a
		// different asset name for each.
		pt.Add("tuts_0", "Guis/tutorial/BR_Tutorial_1");
		pt.Add("tuts_1", "Guis/tutorial/BR_Tutorial_2");
		pt.Add("tuts_2", "Guis/tutorial/BR_Tutorial_3");
		pt.Add("tuts_3", "Guis/tutorial/BR_Tutorial_4");
		pt.Add("all_ranks", "Guis/ranks/All_Ranks_PT");
		pt.Add("poster_victory", "poster_vitoria");
		pt.Add("poster_defeat", "poster_derrota");


		//English
		en = new Hashtable();
		en.Add("army_color", "Army Color");
		en.Add("single_player", "Single Player");
		en.Add("multiplayer", "Multiplayer");

		en.Add("options", "Options");
		en.Add("credits", "Credits");

		en.Add("click_to_start", "Tap to start #1 turn");
		en.Add("victory_phrase", "Victory of #1 #2");
		en.Add("earn_exp", "Earn #1 experience points");
		en.Add("exp", "Exp");
		en.Add("promoted", "you've been promoted!");

		en.Add("back", "Back");
		en.Add("resume", "Resume");
		en.Add("continue", "Continue");
		en.Add("exit", "Exit");
		en.Add("leave", "Sure you want to exit?");
		en.Add("yes", "Yes");
		en.Add("no", "No");


		// RANKS
		en.Add("rank_1", "Private");
		en.Add("rank_2", "Pvt 1st Class");
		en.Add("rank_3", "Specialist");
		en.Add("rank_4", "Corporal");
		en.Add("rank_5", "Sergeant");
		en.Add("rank_6", "Staff Sgt");
		en.Add("rank_7", "Sgt 1st Class");
		en.Add("rank_8", "Master Sgt");
		en.Add("rank_9", "First Sgt");
		en.Add("rank_10", "Commander");
		en.Add("rank_11", "Cmd Sgt Major");
		en.Add("rank_12", "2nd Lieutenant");
		en.Add("rank_13", "1st Lieutenant");
		en.Add("rank_14", "Captain");
		en.Add("rank_15", "Major");
		en.Add("rank_16", "Lt Colonel");
		en.Add("rank_17", "Colonel");
		en.Add("rank_18", "Brigadier");
		en.Add("rank_19", "Major General");
		en.Add("rank_20", "General");

		//SFX SpeechS
		en.Add("cpt_fab_1", "SFX/FX/unicorn_congratulations");
		en.Add("cpt_fab_2", "SFX/FX/unicorn_powerful");
		en.Add("cpt_fab_3", "SFX/FX/unicorn_finally");
		en.Add("cpt_fab_4", "SFX/FX/unicorn_guarantee");
		en.Add("cpt_fab_5", "SFX/FX/unicorn_heyheyhey");
		en.Add("cpt_fab_6", "SFX/FX/unicorn_oh_yeah");
		en.Add("cpt_fab_7", "SFX/FX/unicorn_lets_be_fabulous");

		en.Add("nex", "NEXT");
		en.Add("prev", "PREV.");
		en.Add("tuts_0", "Guis/tutorial/EN_Tutorial_1");
		en.Add("tuts_1", "Guis/tutorial/EN_Tutorial_2");
		en.Add("tuts_2", "Guis/tutorial/EN_Tutorial_3");
		en.Add("tuts_3", "Guis/tutorial/EN_Tutorial_4");
		en.Add("all_ranks", "Guis/ranks/All_Ranks_EN");
		en.Add("poster_victory", "poster_victory");
		en.Add("poster_defeat", "poster_defeat");
	}

	/// <summary>
	/// Returns the SystemLanguage enum name, such as "Portuguese" or "English", which getDictionary
	/// compares against.
	/// </summary>
	public static string getLanguage() {
		return Application.systemLanguage.ToString();
	}

	/// <summary>
	/// init assigns en after pt, so checking en alone shows both tables exist. Any language other
	/// than Portuguese gets the English table.
	/// </summary>
	private static Hashtable getDictionary(object lang) {
		if(en == null)
			init();
		if(lang.Equals("Portuguese"))
			return pt;
		else if(lang.Equals("English"))
			return en;
		return en;
	}

	/// <summary>
	/// Replaces #1, #2, ... with the params in order; with {"Red", "Army"}, "Victory of #1 #2"
	/// becomes "Victory of Red Army". An empty array returns str unchanged.
	/// </summary>
	private static string replacer(string str, string[] _params) {
		if(_params.Length <= 0) return str;
		string ret = str;
		for(int i = 0; i < _params.Length; i++) {
			ret = ret.Replace("#" + (i+1), _params[i]);
		}
		return ret;
	}

	public static string T(object key) {
		return T(key, null);
	}

	public static string T(object key, params string[] @params) {
		string lang = getLanguage();
		Hashtable dic = getDictionary(lang);
		if(dic.Contains(key)) {
			if(@params != null) {
				return replacer((string)dic[key], @params);
			}
			return (string)dic[key];
		}
		// An unknown key is returned as its own text; the cast needs key to be a string.
		return (string)key;

	}
}
