/*
 * Translates UI strings for the device language by looking keys up in static per-language tables.
 * It falls back to the English table and then to the key itself, so a lookup never fails for a
 * non-null key. A Text component on the same GameObject supplies its authored text as the key when
 * the object is enabled, and that text is replaced in place with the translation. Other code can
 * call the static lookup directly with any key. The tables are built once in a static readonly
 * field and are only read afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach next to a UnityEngine.UI.Text whose authored text is a table key such as "new_game". Text
/// that is not a key in the chosen table or the English table is shown exactly as written.
/// </summary>
public class I18nText : MonoBehaviour
{
    /// <summary>
    /// Maps six languages (German, French, English, Spanish, Italian and Russian) to key-to-text
    /// tables. English is the fallback table and holds every key used by the other five. The others
    /// hold a subset: French has no "undo", "tut_" keys or "rewarded_video"; Spanish and Italian
    /// also lack "menu"; Russian lacks "menu" and "undo". A missing key is not an error, because
    /// the lookup falls back to English. Keys use the default ordinal, case-sensitive comparer, so
    /// "ok" matches but "Ok" does not. The "game_rules" values are verbatim strings, so their line
    /// breaks, leading newlines and trailing spaces are kept in the displayed text.
    /// </summary>
    private static readonly IDictionary<SystemLanguage, IDictionary<string, string>> I18N = new Dictionary<SystemLanguage, IDictionary<string, string>> {
	    {SystemLanguage.German, new Dictionary<string, string> {
            {"new_game", "Neues Spiel"},
            {"resume_game", "Spiel fortsetzen"},
            {"exit_game", "Spiel beenden?"},
            {"menu", "Haupmenü"},
            {"play", "Spielen"},
            {"complete_phase", "Phase ablegen?"},
            {"yes", "Ja" },
            {"ok", "Ok" },
            {"cancel", "Abbrechen" },
            {"phase_winner", "Rundensieger: " },
            {"game_winner", "Spielsieger: " },
            {"you_won_the_game", "Du hast das Spiel gewonnen!" },
            {"you_won_the_phase", "Du hast die Phase gewonnen!" },
            {"undo", "Undo" },
            {"number_of_players", "Anzahl der Spieler: " },
            {"difficulty", "Schwierigkeit" },
            {"easy", "Leicht" },
            {"hard", "Schwierig" },
            {"speed", "Geschwindigkeit" },
            {"slow", "Langsam" },
            {"fast", "Schnell" },
            {"rate_app", "App bewerten" },
            {"random_phases", "Zufällig generierte Phasen" },
            {"game_rules", @"
Spielziel:
Der erste Spieler, der die 10. Phase abgelegt hat, ist der Gewinner.

Die Spielregeln:
Jeder Spieler erhält zehn Karten. Der Spieler, der anfängt, zieht eine Karte vom Stapel, oder nimmt die oberste Karte des Ablagestapels.
In jedem Durchgang versucht ein Spieler die Phase in der er sich befindet auszulegen. Hat ein Spieler seine Phase ausgelegt, muss er die restlichen Karten, die er auf der Hand hat, durch anlegen an eigene oder fremde ausgelegt Phasen loswerden. Er muss dafür aber abwarten bis er an der Reihe ist.

Ein Durchgang ist beendet, wenn ein Spieler seine Phase ausgelegt und alle anderen Karten losgeworden ist. Im neuen Durchgang darf dieser und alle anderen, die ihre aktuelle Phase legen konnten, mit der nächsten Phase beginnen. Spieler, die ihre Phase in einem Durchgang nicht legen konnten, müssen mit der Phase weitermachen in der sie sich befanden.

So kann es gut sein, dass ein Spieler in Phase 4 ist und ein anderer in Phase 1. Ein Aufholen der Phasen ist jederzeit möglich – also Achtung vor den Verfolgern.

Die Phasen fordern Karten mit gleicher Zahl (z. B. Zwillinge), eine Zahlenreihe oder Karten der gleichen Farbe.
Der Joker darf jede beliebige Karte ersetzen. Er darf zum Auslegen der Phasen ebenso genutzt werden wie beim „Karten loswerden“ zum Anlegen. Auch dürfen beliebig viele Joker bei einer Phase genutzt werden.
Die Aussetzen-Karte wird immer als letzter Zug gespielt. Jedoch wird sie nicht auf den offenen Ablagestapel gelegt sondern einem Mitspieler gegeben. Dabei ist es egal wen es trifft, das entscheidet allein der Spieler, der sie abgibt.

Ist ein Durchgang beendet, werden die verbliebene Spielerkarten gezähl (mehr Punkte ist schlecht). Dabei gilt:

Karten von 1-9 zählen je 5 Punkte
Karten von 10-12 zählen je 10 Punkte
Aussetzen-Karten zählen je 15 Punkte
Joker zählen je 20 Punkte

Wichtige Zusatzregeln:

- Zwischen den Werten 12 und 1 gibt es keine Verbindung. Eine Reihe zwischen diesen Werten ist nicht möglich
- 6 bzw. 8 gleiche Karten können als 2 Drillinge bzw. 2 Vierlinge gespielt werden
- Ein Joker nimmt jede Phase an                   
                    " },
            {"games_started", "Gestartete Spiele" },
            {"games_won", "Gewonnene Spiele" },
            {"games_lost", "Verlorene Spiele" },
            {"world_rank", "Weltweiter Rang" },
            {"game_stats", "Spielstatistiken" },
            {"phase", "Phase" },
            {"tut_take_card_from_here", "Zieh eine Karte vom Stapel, oder nimm die oberste Karte des Ablagestapels" },
            {"tut_collect_cards_here", "Sammle deine zu dem Phasenziel passende Karten hier" },
            {"tut_discard_card_here", "Zum Beenden des Zuges lege eine nicht benötigte Karte auf den Ablagestapel" },
            {"tut_hit_cards_here", "Hast du deine Phase ausgelegt, musst du die restlichen Karten, die du auf der Hand hast, durch anlegen an eigene oder fremde ausgelegte Phasen loswerden" },
            {"tut_settings", "Du kannst jederzeit die Spielgeschwindigkeit oder Lautstärke hier einstellen." },
            {"get_jocker", "Joker holen" },
            {"rewarded_video", "Nach dem Werbevideo wird Dir ein Joker geschenkt" }
        } },
	    {SystemLanguage.French, new Dictionary<string, string> {
            {"new_game", "Nouveau jeu"},
            {"resume_game", "Continuer le jeu"},
            {"exit_game", "Quitter le jeu?"},
            {"menu", "Menu"},
            {"play", "Jouer"},
            {"complete_phase", "Terminer la phase?"},
            {"yes", "Oui" },
            {"ok", "Ok" },
            {"cancel", "Annuler" },
            {"phase_winner", "Vainqueur de la phase: " },
            {"game_winner", "Vainqueur du jeu: " },
            {"you_won_the_game", "Tu as gagné le jeu!" },
            {"you_won_the_phase", "Tu as gagné la phase!" },
            {"number_of_players", "Nombre de joueurs: " },
            {"difficulty", "Difficulté" },
            {"easy", "Facile" },
            {"hard", "Difficile" },
            {"speed", "La vitesse" },
            {"slow", "Lent" },
            {"fast", "Rapide" },
            {"rate_app", "Évaluer l'App" },
            {"random_phases", "Phases aléatoires" },
            {"game_rules", @"Chaque joueur reçoit dix cartes. Le joueur qui commence, tire une carte face cachée ou prend la première carte de la pioche. Il essaye de réaliser la combinaison de cartes exigée dans la phase. A la fin du tirage on dépose une carte quelconque sur la pioche. C´est maintenant au tour du prochain joueur. Contrairement au jeu original « Phase 10 », vous pouvez toujours vous débarrasser des cartes que vous réunissez pour les phases respectives sur les séries principales. Après avoir déposé sur la série toutes les cartes exigées dans la phase, il vous est proposé de mettre fin à celle-ci. Les cartes de la série pourront seulement après cela être vues par vos adversaires. 

Les phases exigent des cartes ayant le même numéro (une paire), une série de chiffres ou encore dans la phase huit sept cartes de couleur identique. On distingue quatre couleurs (rouge, jaune, vert, bleue) et des nombres allant de un à douze. De plus, il existe des cartes jokers (*) qui lorsque vous les donnez à un joueur, ce dernier se voit suspendu durant un tour." },
            {"games_started", "Jeux lancés" },
            {"games_won", "Jeux gagnés" },
            {"games_lost", "Jeux perdus" },
            {"world_rank", "Classement joueur" },
            {"game_stats", "Statistiques du jeu" },
            {"phase", "Phase" },
            {"get_jocker", "Get joker" }
        } },
	    {SystemLanguage.English, new Dictionary<string, string> {
            {"new_game", "New Game"},
            {"resume_game", "Resume Game"},
            {"exit_game", "Exit game?"},
            {"menu", "Menu"},
            {"play", "Play"},
            {"complete_phase", "Complete phase?"},
            {"yes", "Yes" },
            {"ok", "Ok" },
            {"cancel", "Cancel" },
            {"phase_winner", "Phase winner: " },
            {"game_winner", "Game winner: " },
            {"you_won_the_game", "You won the game!" },
            {"you_won_the_phase", "You won the phase!" },
            {"undo", "Undo" },
            {"number_of_players", "Number of players: " },
            {"difficulty", "Difficulty level" },
            {"easy", "Easy" },
            {"hard", "Hard" },
            {"speed", "Game speed" },
            {"slow", "Slow" },
            {"fast", "Fast" },
            {"rate_app", "Rate the app" },
            {"random_phases", "Random generated phases" },
            {"game_rules", @"
Object:
To be the first player to complete all 10 Phases. In case of a tie, the player
with the lowest score is the winner. A Joker card '*' may be used to replace a number card and can also be used as any color to complete any phase.
Skip cards have only one purpose: to make another player lose their turn. To use it, give the 'Skip' card to the player you want to lose their turn.  

Runs consist of 3 or more cards in numerical order. The cards do not have to be the same colors. Joker cards can be used to complete runs.

Sets consist of two or more cards of the same number. Sets can include numbers from any color.   

Game Play:
Players draw a card from either the deck or the top of the discard pile at the beginning of their turn. At the end of their turn, they must discard a single card.

Completing Phases:
Players must complete phases in numerical order, and only one phase may be completed in a round. When you are able to fully meet the requirements of the phase, you may lay it onto the board. Additionally, you may play extra cards as you play the phase if they fit into the phase. For example, if you completed phase  '2 sets of 3' you could play three 4’s and three 6’s. You could play additional fours or sixes as part of your sets, but you could not add a different set.

Hitting:
After making a phase, players may “hit” onto other phases in play. The cards you add to the completed phases must fit into the phase, and you can only hit after your own phase is in play.

Ending the Round:
Players end the round by playing all of the cards from their hand. The player who goes out first wins the hand and scores zero points. The rest of the players score points (points are bad). Players who completed their phase move on to the next phase. Any players who were unable to complete their phase during the round must attempt to complete it again during the next round.               
                    " },
            {"games_started", "Games started" },
            {"games_won", "Games won" },
            {"games_lost", "Games lost" },
            {"world_rank", "Player rank" },
            {"game_stats", "Game stats" },
            {"phase", "Phase" },
            {"tut_take_card_from_here", "Players draw a card from either the deck or the top of the discard pile at the beginning of their turn" },
            {"tut_collect_cards_here", "Collect your cards matching current phase goal here" },
            {"tut_discard_card_here", "At the end of you turn, discard a single card here." },
            {"tut_hit_cards_here", "Players end the round by playing all of the cards from their hand. After completing a phase, players may “hit” onto other phases in play. The cards you add to the completed phases must fit into the phase." },
            {"tut_settings", "You can change the game speed or volume here." },
            {"get_jocker", "Get joker" },
            {"rewarded_video", "After the advertising video you will be given a joker" }
        } },
	    {SystemLanguage.Spanish, new Dictionary<string, string> {
            {"new_game", "Juego nuevo"},
            {"resume_game", "Continuar juego"},
            {"exit_game", "¿Terminar juego?"},
            {"play", "Jugar"},
            {"complete_phase", "¿Terminar la fase?"},
            {"yes", "Si" },
            {"ok", "Ok" },
            {"cancel", "Cancelar" },
            {"phase_winner", "Ganador de la fase: " },
            {"game_winner", "Ganador del juego: " },
            {"you_won_the_game", "¡Has ganado el juego!" },
            {"you_won_the_phase", "¡Has ganado la fase!" },
            {"number_of_players", "Número de jugadores: " },
            {"difficulty", "Dificultad" },
            {"easy", "Fácil" },
            {"hard", "Difícil" },
            {"speed", "Velocidad" },
            {"slow", "Lento" },
            {"fast", "Rápido" },
            {"rate_app", "Calificar aplicación" },
            {"random_phases", "Fases aleatorias" },
            {"game_rules", @""},
            {"games_started", "Juegos iniciados" },
            {"games_won", "Juegos ganados" },
            {"games_lost", "Juegos perdidos" },
            {"world_rank", "Clasificación del Jugador" },
            {"game_stats", "Estadísticas del juego" },
            {"phase", "Fase" },
            {"get_jocker", "Obtener bromista" }
        } },
	    {SystemLanguage.Italian, new Dictionary<string, string> {
            {"new_game", "Nuova partita"},
            {"resume_game", "Partita salvata"},
            {"exit_game", "Uscire dal gioco?"},
            {"play", "Avvio"},
            {"complete_phase", "Completare la fase?"},
            {"yes", "Si" },
            {"ok", "Ok" },
            {"cancel", "annullare" },
            {"phase_winner", "Vincitore della fase: " },
            {"game_winner", "Vincitore della partita: " },
            {"you_won_the_game", "Hai vinto la partita!" },
            {"you_won_the_phase", "Hai vinto la fase!" },
            {"number_of_players", "Numero dei giocatori: " },
            {"difficulty", "Livello di difficoltà" },
            {"easy", "facile" },
            {"hard", "difficile" },
            {"speed", "velocità" },
            {"slow", "lento" },
            {"fast", "veloce" },
            {"rate_app", "Valuta l’applicazione" },
            {"random_phases", "Fasi generate casualmente" },
            {"game_rules", @""},
            {"games_started", "Partite iniziate" },
            {"games_won", "Giochi ha vinto" },
            {"games_lost", "partite perse" },
            {"world_rank", "Grado Giocatore" },
            {"game_stats", "Statistiche di gioco" },
            {"phase", "Fase" },
            {"get_jocker", "Prendi il burlone" }
        } },
	    {SystemLanguage.Russian, new Dictionary<string, string> {
            {"new_game", "Новая игра"},
            {"resume_game", "Продолжить игру"},
            {"exit_game", "Выйти из игры?"},
            {"play", "Играть"},
            {"complete_phase", "Выложить фазу?"},
            {"yes", "Да" },
            {"ok", "Ok" },
            {"cancel", "Отменить" },
            {"phase_winner", "Победитель фазы: " },
            {"game_winner", "Победитель игры: " },
            {"you_won_the_game", "Ты победил в игре!" },
            {"you_won_the_phase", "Ты закончил кон!" },
            {"number_of_players", "Количество игроков: " },
            {"difficulty", "Сложность игры" },
            {"easy", "просто" },
            {"hard", "сложно" },
            {"speed", "Скорость" },
            {"slow", "медленно" },
            {"fast", "быстро" },
            {"rate_app", "Оцени эпп" },
            {"random_phases", "Случайные фазы" },
            {"game_rules", @"Цель игры первым закончить все 10 фаз. Если нескольким игрокам удается сделать это одновременно, выигрывает игрок с наименьшим количеством штрафных очков.

Течение игры:
В свой ход игрок совершает следующие действия:
- Тянет карту  (либо верхнюю карту из колоды, либо из сброса)
- Выкладывает фазу (если возможно)
- Сбрасывает карту

Выкладывание фазы: В свой ход игрок, держащий на руке нужную фазу, может выложить её. Если после этого у него еще остались карты, игра продолжается, если же он выложил или сбросил последнюю карту, кон заканчивается. Игрок, оставшийся без карт, выигрывает кон. Игроки, не выложившие фазу до конца кона, продолжают работать над ней в следующий кон.

Наборы: Набор состоит из двух или нескольких карт одного значения (например, две единички или три семерки). Цвет карт значения не имеет. 

Стриты: Стрит состоит из четырех или более карт, следующих друг за другом. Цвет карт при этом значения не имеет. Примеры: 3, 4, 5, 6, 7 или 9, 10, 11, 12.

Карты пропуска: можно скидывать только другим игрокам. Игрок кому скинули карту пропуска соответственно пропускает следующий ход.

Джокеры: Эти карты можно использовать вместо любой другой карты, чтобы выложить фазу. Пример: 3, 4, джокер, 6, 7 образует стрит из пяти карт, при этом джокер заменяет карту 5.

Атака: Игрок может дополнять выложенные фазы (свою или других игроков) если он сам уже выложил свою фазу и если у него есть подходящие карты, чтобы дополнить фазу. Например, если кто-то выложил набор из трех четверок, а другой игрок вытянул четверку, он может выложить её, таким образом уменьшая количество карт на руке. Точно так же игрок, держащий 8 и 9 может дополнить выложенный стрит 3, 4, 5, 6, 7, избавляясь от лишних карт. 

Штрафные очки: Как только один из игроков избавляется от последней карты на руке, у остальных игроков складываются значения всех карт, которые они держат, как штрафные очки. Значения отдельных карт при этом следующие:

Все карты от 1 до 9: 5 штрафных очков
10, 11, 12: 10 штрафных очков
Карта пропуска: 15 штрафных очков
Джокер: 25 штрафных очков

Если игрок успел выложить фазу, выложенные карты штрафных очков не приносят, это же относится и к картам, выложенным в результате атаки. Штрафные очки складываются для каждого игрока на протяжении всей игры.

Окончание игры:
Игра заканчивается, когда один из игроков выкладывает десятую фазу - этот игрок выигрывает. Если в конце какого-либо кона несколько игроком сумели выложить фазу 10, побеждает тот из них, кто набрал на протяжении игры меньше всех штрафных очков.
"},
            {"games_started", "Начато игр" },
            {"games_won", "Выиграно игр" },
            {"games_lost", "Проиграно игр" },
            {"world_rank", "Ранг" },
            {"game_stats", "Статистика игр" },
            {"phase", "Фаза" },
            {"tut_take_card_from_here", "Тяни карту или из колоды или из сброса" },
            {"tut_collect_cards_here", "Собирай карты для фазы здесь" },
            {"tut_discard_card_here", "Сбрасывай ненужную карту сюда" },
            {"tut_hit_cards_here", "Атака: Игрок может дополнять выложенные фазы (свою или других игроков) если он сам уже выложил свою фазу и если у него есть подходящие карты" },
            {"tut_settings", "Настройки" },
            {"get_jocker", "Получить джокер" },
            {"rewarded_video", "После рекламного ролика получиш джокер в подарок" }
        } },
	};
    /// <summary>
    /// Exposes the device language that Unity reports. It has the same name as the SystemLanguage
    /// enum, so inside this class the bare name means this property. Member accesses such as
    /// SystemLanguage.English still resolve to the enum, because C# allows this when a member's
    /// name matches its type's name.
    /// </summary>
    public static SystemLanguage SystemLanguage
    {
        get
        {
            // This is read again on every call and not cached, so each lookup uses whatever
            // language the platform reports at that moment.
            return Application.systemLanguage;
        }
    }

    /// <summary>
    /// Resolves a key in four steps: pick the device language's table, or the English table if that
    /// language has none; return the key's text from that table; otherwise return the English text;
    /// otherwise return the key unchanged. Example: on a French device "undo" is absent from the
    /// French table, so "Undo" comes back. On a Japanese device no table exists, so English is used
    /// directly. An unknown key such as "foo" returns "foo". A null key makes
    /// Dictionary.ContainsKey throw ArgumentNullException.
    /// </summary>
    public static string GetI18nString(string key)
    {
        // Picks the table. Indexing the English entry cannot fail, because the initializer above
        // adds English and no code here removes it.
        var localMap = I18N.ContainsKey(SystemLanguage) ? I18N[SystemLanguage] : I18N[SystemLanguage.English] ;
        // The nested conditional checks the chosen table, then English, then falls back to the
        // key. When the device language has no table, localMap already is the English table, so
        // the second check repeats the first and only the key fallback adds anything. Example on a
        // Russian device: "menu" is not in the Russian table, so the English "Menu" is returned.
        return localMap.ContainsKey(key) ? localMap[key] : I18N[SystemLanguage.English].ContainsKey(key) ? I18N[SystemLanguage.English][key] : key;
    }

    /// <summary>
    /// Unity calls this every time the component or its GameObject becomes active, not only the
    /// first time, so the translation is applied when the object appears.
    /// </summary>
    private void OnEnable()
    {
	    // The authored text serves as the lookup key. After the first enable the field already
	    // holds the translation, so a later enable looks up that translation as a key. No
	    // translation in the tables equals any key (keys are lowercase with underscores), so the
	    // second pass returns the text unchanged.
	    string rawText = GetComponent<Text>().text;
        // Both GetComponent calls return the same Text on this GameObject. If no Text is attached,
        // reading .text above throws before any assignment.
        GetComponent<Text>().text = GetI18nString(rawText);
    }
}
