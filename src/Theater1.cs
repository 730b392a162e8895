/*
 * Scripts a two-character talk scene on top of TheaterSystem. Theater spawns the Zunu and TRE
 * actors, stores them in fields, then runs Phase3 and waits for it to finish. Each phase method
 * places the actors, brackets its dialogue between FadeInner.Demand and FadeOuter.Demand, and
 * paces every line by waiting for the duration Talk returns. Phase2 and Phase3 also set the
 * actors' mode flags, and Phase2 feeds a series of textures loaded from Resources to the Monitor.
 * The phases read the actor fields, so Theater must create both actors before any phase starts.
 */
using UnityEngine;
using System.Collections;
using Theater;

public class Theater1 : TheaterSystem
{
    /// <summary>
    /// Receives the textures Phase2 shows while past works are discussed, and null after the last
    /// one.
    /// </summary>
    [SerializeField]
    Monitor monitor;

    // 座長達。まあ座長は随時召喚で用意されてるカンジだが
    Actor
        zunu,
        tre
        ;

    /// <summary>
    /// Zunu spawns at x = -1 and TRE at x = 1, because Vector3.left * -1f is (1, 0, 0).
    /// </summary>
    protected override IEnumerator Theater()
    {
        // CreateActor returns null when no actorList entry is named exactly "Zunu" or "TRE". A
        // missing name leaves the field null, and the first use of that field throws.
        zunu = CreateActor("Zunu", Vector3.left * 1f);
        tre = CreateActor("TRE", Vector3.left * -1f);
        tre.rightMode = true;

        // The coroutine is started by name, so the string must match the method name exactly.
        // Renaming Phase3 without updating it fails only at run time, not at compile time.
        yield return StartCoroutine("Phase3");
    }

    // フェーズ１（登場、名乗り）
    IEnumerator Phase1()
    {
        // Places both actors again at x = -1 and 1 instead of relying on where the spawn or an
        // earlier phase left them.
        zunu.transform.position = new Vector3(-1, 0, 0);
        tre.transform.position = new Vector3(1, 0, 0);
        // Phase2 and Phase3 wait 0.5 s first, but Phase1 calls FadeInner.Demand at once, so its
        // first line starts 1.5 s in rather than 2 s.
        FadeInner.Demand();

        yield return new WaitForSeconds(1.5f);

        // Every line waits for the float Talk returns, so the script advances strictly in order
        // and each line's time on screen is set by Talk, not here. zunu and tre must both be
        // non-null.
        yield return new WaitForSeconds(tre.Talk("おやおや、はじまったようだよ\nズヌさんよ", true));
        yield return new WaitForSeconds(zunu.Talk("はじまった？とは何がだい？", true));
        yield return new WaitForSeconds(tre.Talk("おいおい、調子合わせてくれよ\nズヌさんよ", true));
        yield return new WaitForSeconds(tre.Talk("こういうのは\n開幕の勢いが大事だぜ", true));
        yield return new WaitForSeconds(zunu.Talk("ちょっと待て\nそんなに唐突な名乗りをして\n問題ないのか？", true));
        yield return new WaitForSeconds(zunu.Talk("匙加減が\n重要じゃないのか？", true));
        yield return new WaitForSeconds(zunu.Talk("一般的虚構的振舞いの\n余地を残すべきでは……", true));
        yield return new WaitForSeconds(tre.Talk("確かにそういうケースも\nあるだろう", true));
        yield return new WaitForSeconds(tre.Talk("しかし、今回の状況においては\nそれは正解ではない", true));
        yield return new WaitForSeconds(tre.Talk("そこを読み切れぬお前は\nまだ二流だと", true));
        yield return new WaitForSeconds(tre.Talk("この「トゥレさん」は\n主張しようか", true));
        yield return new WaitForSeconds(tre.Talk("現に、俺は何度も\nお前の名を呼んでやったのに\nお前は俺の名を呼ばない", true));
        yield return new WaitForSeconds(tre.Talk("そして俺が自ら名乗る\n羽目になった", true));
        yield return new WaitForSeconds(tre.Talk("「視聴者」の都合を考えない\n貴様は三流だな", true));
        yield return new WaitForSeconds(tre.Talk("反論はあるか？\nくくくく", true));
        yield return new WaitForSeconds(zunu.Talk("ぐぬぬ", true));
        yield return new WaitForSeconds(tre.Talk("そしてこのやり取りにより\nトゥレさんこと俺は", true));
        yield return new WaitForSeconds(tre.Talk("「嫌な奴」になり\n同時にお前は\n「同情されるもの」となった", true));
        yield return new WaitForSeconds(tre.Talk("役割付けられる事で\n我らの暫くの存在意義が\n約束される", true));
        yield return new WaitForSeconds(tre.Talk("そして、その中でも\n自ら貧乏くじを引く俺は\n実に格好いいな？", true));
        yield return new WaitForSeconds(zunu.Talk("そこを自分で言いだしさえ\nしなければね……", true));
        yield return new WaitForSeconds(tre.Talk("それも織り込み済みかもしれぬ\nさあどこまでが\n織り込み済みでしょう？", true));
        yield return new WaitForSeconds(tre.Talk("疑心暗鬼の混沌だな\nうっひっひ", true));
        yield return new WaitForSeconds(zunu.Talk("君はつくづく悪魔的だね", true));
        yield return new WaitForSeconds(tre.Talk("とにかく\n一見雑多に見える会話も", true));
        yield return new WaitForSeconds(tre.Talk("その実、言い回し一つ一つに\n意図が要求される", true));
        yield return new WaitForSeconds(tre.Talk("時間と視聴者は無情であり\n猶予を与えてはくれないんだな", true));
        yield return new WaitForSeconds(tre.Talk("全てはプロフェッショナル\nそれが現代社会なのだよ", true));
        yield return new WaitForSeconds(zunu.Talk("筋は通っているようだが\nそういうあんたも\nいろいろ極端すぎやしないか？", true));
        yield return new WaitForSeconds(tre.Talk("まあ、今回は\n試験放送みたいなものだ", true));
        yield return new WaitForSeconds(tre.Talk("そして試験放送ということは\n斥候するには最適なんだな", true));
        yield return new WaitForSeconds(tre.Talk("あまり深く考えず\n肩の力を抜いて\nやろうじゃないか", true));
        yield return new WaitForSeconds(tre.Talk("おっと、お前は\n足と頭しかないようだね", true));
        yield return new WaitForSeconds(zunu.Talk("そういうてめーは\n頭しかないでしょうが", true));
        yield return new WaitForSeconds(tre.Talk("しかし、試験放送とはいえ", true));
        yield return new WaitForSeconds(tre.Talk("こんなのんべんだらりな\n会話だけで１動画を\n構成するわけにもいかんな", true));
        yield return new WaitForSeconds(tre.Talk("というわけで\n適当なネタを考え付かないか\nズヌ先生よ", true));
        yield return new WaitForSeconds(zunu.Talk("実に都合のいい時だけ\n先生呼ばわりしてくれるね……", true));
        yield return new WaitForSeconds(zunu.Talk("……そうだね、僕らは\nこの場に顕現するのが\n初めてであっても", true));
        yield return new WaitForSeconds(zunu.Talk("存在自体を顕現させたのは\n初めてではないね", true));
        yield return new WaitForSeconds(zunu.Talk("これまでの遍歴を\n紹介するってので\nどうだろう？", true));
        yield return new WaitForSeconds(tre.Talk("うむ、妥当じゃないか？\nそれでいこう", true));
        yield return new WaitForSeconds(tre.Talk("てなわけで一回区切るぜ", true));
        yield return new WaitForSeconds(tre.Talk("うむ、区切るってのは番組的だ\nくくく", true));

        // All three phases end the same way: TalkManager.Clear, a 0.5 s pause, FadeOuter.Demand
        // and a 1.5 s wait. Each phase therefore lasts 2 s beyond its last line's wait.
        TalkManager.Clear();

        yield return new WaitForSeconds(0.5f);
        FadeOuter.Demand();
        // The phase ends only after this wait, so a caller yielding on it resumes once the full
        // 1.5 s has passed.
        yield return new WaitForSeconds(1.5f);
    }

    // フェーズ２（過去作紹介）
    IEnumerator Phase2()
    {
        // Moves the actors out to x = -2 and 2, wider than the ±1 used by Phase1 and Phase3, and
        // turns side mode on for both. TRE's rightMode is set again so this phase does not depend
        // on Theater having set it.
        zunu.transform.position = new Vector3(-2, 0, 0);
        tre.transform.position = new Vector3(2, 0, 0);
        tre.rightMode = true;
        tre.sideMode = true;
        zunu.sideMode = true;

        // Here the 0.5 s wait comes before FadeInner.Demand, so the actors are already moved and
        // switched to side mode when the fade call is made.
        yield return new WaitForSeconds(0.5f);
        FadeInner.Demand();
        yield return new WaitForSeconds(1.5f);

        yield return new WaitForSeconds(zunu.Talk("じゃあ適当に\n紹介していこうか", true));
        yield return new WaitForSeconds(zunu.Talk("つーてもそんなに数が\nあるわけでもないけど", true));
        yield return new WaitForSeconds(tre.Talk("位置替えOKだ\nわいわい", true));

        // Resources.Load looks under a Resources folder and returns null if nothing is found
        // there. The as cast also yields null for an asset that is not a Texture2D, so ChangeTex
        // may receive null here.
        monitor.ChangeTex(Resources.Load("title") as Texture2D);
        // ChangeTex is called once per slide, ahead of that slide's lines, and not again until the
        // next slide.
        yield return new WaitForSeconds(zunu.Talk("まずこちらだね\n「TranscendPang」\n2011年初頭に公開されたゲーム", true));
        yield return new WaitForSeconds(zunu.Talk("かの古のゲーム\n「スーパーパン」を\n独自解釈し（すぎ）たもの", true));

        monitor.ChangeTex(Resources.Load("karakuroid_boss") as Texture2D);
        yield return new WaitForSeconds(zunu.Talk("僕はプレイアブルとして\n出ているね", true));
        yield return new WaitForSeconds(zunu.Talk("解りやすい\n総合火力特化だったからか", true));
        yield return new WaitForSeconds(zunu.Talk("それなりに\n選択されていたようだ", true));

        monitor.ChangeTex(Resources.Load("gazer") as Texture2D);
        yield return new WaitForSeconds(tre.Talk("驚きの自機12種類\nだったらしいな", true));
        yield return new WaitForSeconds(tre.Talk("尚、俺はまだ未登場の模様", true));

        monitor.ChangeTex(Resources.Load("lastmother_boss") as Texture2D);
        yield return new WaitForSeconds(zunu.Talk("実はアペンド版の\n追加ボスとして\n予定されていたらしい", true));
        yield return new WaitForSeconds(zunu.Talk("結局企画そのものが\n星になったようだけど", true));
        yield return new WaitForSeconds(tre.Talk("実に惜しい事を\nしてくれたもんだ", true));

        monitor.ChangeTex(Resources.Load("tpz0") as Texture2D);
        yield return new WaitForSeconds(zunu.Talk("そして次にこれ\n「Puzzle&TransZend」\n2014年だっけか？", true));
        yield return new WaitForSeconds(zunu.Talk("落ち物系と\nタワーディフェンスの\n融合品のような何か", true));

        monitor.ChangeTex(Resources.Load("tpz1") as Texture2D);
        yield return new WaitForSeconds(zunu.Talk("今プレイしても面白いと\n自負しているようだが", true));
        yield return new WaitForSeconds(zunu.Talk("あまりプレイされては\nいないようで", true));
        yield return new WaitForSeconds(zunu.Talk("ここでの紹介で\nプレイしてくれる人がいたら\n良いのだがね", true));

        monitor.ChangeTex(Resources.Load("tpz2") as Texture2D);
        yield return new WaitForSeconds(tre.Talk("絶対的な広報が\n足りてなかった気がするがな", true));
        yield return new WaitForSeconds(tre.Talk("「良いものは自然に広がる」\nなんて甘っちょろい幻想は", true));
        yield return new WaitForSeconds(tre.Talk("パストユートピアに\n投げ捨ててしまえよ", true));

        monitor.ChangeTex(Resources.Load("tpz3") as Texture2D);
        yield return new WaitForSeconds(zunu.Talk("作った物そのものが\n無にならんのが救いか", true));
        yield return new WaitForSeconds(zunu.Talk("話を戻すとして\n自分は当然ながら続投\nそしてあんさんも……", true));

        monitor.ChangeTex(Resources.Load("tpz4") as Texture2D);
        yield return new WaitForSeconds(tre.Talk("大いなる影の存在として\n顕現した", true));
        yield return new WaitForSeconds(tre.Talk("エンカウントする事すら\nなかなか困難の様だがな", true));
        // Null is passed after the last slide, so the closing lines run with no new texture given.
        monitor.ChangeTex(null);

        yield return new WaitForSeconds(zunu.Talk("ほか、ちまちま出したりは\nしていたが", true));
        yield return new WaitForSeconds(zunu.Talk("大きい所ではこの２作のみ", true));
        yield return new WaitForSeconds(zunu.Talk("今後も色々機会があったら\n顔を出したいものだね", true));
        yield return new WaitForSeconds(tre.Talk("おまえ顔出したら\n足しか残っていないな？", true));
        yield return new WaitForSeconds(zunu.Talk("天丼ネタはええわ……", true));

        // Same closing sequence as Phase1.
        TalkManager.Clear();
        yield return new WaitForSeconds(0.5f);
        FadeOuter.Demand();
        yield return new WaitForSeconds(1.5f);
    }

    // フェーズ３（エオニ無限の瓦礫）
    IEnumerator Phase3()
    {
        // Returns the actors to x = -1 and 1, the Phase1 spacing, undoing Phase2's ±2.
        zunu.transform.position = new Vector3(-1, 0, 0);
        tre.transform.position = new Vector3(1, 0, 0);
        // Phase3 sets every flag Phase2 sets, so it looks the same whether or not Phase2 ran
        // first: TRE keeps rightMode on the right, and side mode is off.
        tre.rightMode = true;
        tre.sideMode = false;
        zunu.sideMode = false;

        // Uses the same 0.5 s wait before the fade as Phase2, so the first line starts 2 s into
        // the phase.
        yield return new WaitForSeconds(0.5f);
        FadeInner.Demand();
        yield return new WaitForSeconds(1.5f);

        yield return new WaitForSeconds(tre.Talk("紹介も一区切り\nついたところでだ", true));
        yield return new WaitForSeconds(tre.Talk("次回以降は広報的放送を\nする事になるのだが", true));
        yield return new WaitForSeconds(tre.Talk("しかし、ここには\n「何も」ない", true));
        yield return new WaitForSeconds(tre.Talk("雰囲気作りの為の\n何かが欲しいとは\n思わんかね？", true));
        yield return new WaitForSeconds(zunu.Talk("確かに殺風景だねぇ", true));
        yield return new WaitForSeconds(tre.Talk("つまるところ\nそれっぽい道具でも\n置くべきではないかとな", true));
        yield return new WaitForSeconds(tre.Talk("ズヌさんよ\n何か思いつくものはあるか？", true));
        yield return new WaitForSeconds(zunu.Talk("「放送」か……即ち\nラジオ的なイメージで\n行くべきかね？", true));
        yield return new WaitForSeconds(zunu.Talk("ならば録音用のマイクとか\nテーブル等が\n妥当だと思うが……", true));
        yield return new WaitForSeconds(zunu.Talk("……僕らテーブル置いたら\n目元まで埋まるな", true));
        yield return new WaitForSeconds(tre.Talk("それに動画であるわけだし", true));
        yield return new WaitForSeconds(tre.Talk("イメージとしては\nラジオというよりは\nテレビだろうな", true));
        yield return new WaitForSeconds(zunu.Talk("……スタンドマイクでも\n置いとけば\nいいんじゃないかね", true));
        yield return new WaitForSeconds(tre.Talk("だな、その程度の小物が\nベストだろう", true));
        yield return new WaitForSeconds(tre.Talk("ではさっそく\n見繕いに行こうか", true));
        yield return new WaitForSeconds(zunu.Talk("何処にだい？", true));
        yield return new WaitForSeconds(tre.Talk("この無限の瓦礫の中から\n掘り起こすか", true));
        yield return new WaitForSeconds(tre.Talk("あるいは我ら自身の「中」に\n問いただしてみるか", true));
        yield return new WaitForSeconds(zunu.Talk("時間がかかりそうだね", true));
        yield return new WaitForSeconds(tre.Talk("うむ\nそれに予定されている広報は", true));
        yield return new WaitForSeconds(tre.Talk("我等だけでは務めきれぬ\n内容なのだよ", true));
        yield return new WaitForSeconds(zunu.Talk("というと？", true));
        yield return new WaitForSeconds(tre.Talk("助っ人が必要になる", true));
        yield return new WaitForSeconds(tre.Talk("そして助っ人の準備は\nまるで整っていない", true));
        yield return new WaitForSeconds(tre.Talk("時間はどちらにせよ\n必要だろうな", true));
        yield return new WaitForSeconds(zunu.Talk("僕らにしてもまだ\n棒立ちで吹きだし出してる\nだけだしねえ", true));
        yield return new WaitForSeconds(zunu.Talk("もうちょっと色々\n振る舞えるように\nなりたいものだね", true));
        yield return new WaitForSeconds(tre.Talk("という訳でこれから\nその準備にとりかかるとして", true));
        yield return new WaitForSeconds(tre.Talk("今回はここらで\n〆るとしようか", true));
        yield return new WaitForSeconds(tre.Talk("以上トゥレさんズヌさんの\n提供による試験動画を\nお送りしました", true));
        yield return new WaitForSeconds(tre.Talk("次回出来るかもしれない\n本動画にて\nまたお会いしましょう", true));
        yield return new WaitForSeconds(tre.Talk("然らば御免", true));
        yield return new WaitForSeconds(zunu.Talk("結局６分近くだらだら\n話していただけの動画に\nなっている気がするね……", true));
        yield return new WaitForSeconds(tre.Talk("次回からはもう少し\n平易な進行になるだろうよ", true));
        yield return new WaitForSeconds(tre.Talk("我等の知るプロットデバイスに\n寄りな、くくくくくく", true));

        // Clear runs only after the last line's wait ends, so the closing line has its full Talk
        // duration before the 2 s wind-down.
        TalkManager.Clear();
        yield return new WaitForSeconds(0.5f);
        FadeOuter.Demand();
        yield return new WaitForSeconds(1.5f);
    }
}
