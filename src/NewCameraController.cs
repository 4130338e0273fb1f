/*
 * Moves the camera after the ball and keeps an endless field under it by recycling a fixed ring of
 * field parts. Each time the camera rises past a threshold, the next part in the ring jumps to the
 * top together with its copy. The gate and the bottom part shift up by one part height, and every
 * threshold advances by the same step. A count of placed parts decides when the level changes. At
 * that point the next config may be taken, a field id is drawn without repeats, and transition
 * sprites mark the seam between the old field and the new one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewCameraController : MonoBehaviour 
{
    [Header("Objects to Move:")]
    [SerializeField] Transform gatePlayer;
    [SerializeField] Transform botFieldPart;
    [SerializeField] List<Transform> fieldParts;
    [SerializeField] List<Transform> fieldPartsCopy;
    [SerializeField] GameObject fieldCenter;

    /// <summary>
    /// Index of the ring entry to move next. It wraps to 0 after the last entry of fieldParts.
    /// </summary>
    private int fieldPartNumberToMove;

    private float cameraPositionToMovePart;
    private float cameraBotBorder;
    private float positionToMovePart;
    private float partSize;

    private int spawnedPartsAmount;
    private int level;
    private int configNumber;
    private int levelNumber;

    private int partToChangeLevel;

    private List<NEConfig> configs;
    private NEConfig config;

    private BotDefFieldSprites levelSprites;

    private Transform lastTransitionTransform;

    private List<NEField> configFields;


    public delegate void MoveGate();
    public static MoveGate moveGate;


    void Start()
    {
        fieldPartNumberToMove = 0;

        partSize = 9.48f;
        cameraPositionToMovePart = Camera.main.orthographicSize + partSize;
        positionToMovePart = 42.66f;
        cameraBotBorder = -14f;
        

        spawnedPartsAmount = 0;
        level = 0;

        configNumber = 0;
        levelNumber = 0;

        configs = ServiceXML.Instance.GetAllNEConfig();
        config = configs[configNumber];

        // Unity's int Range excludes its max, hence the +1: r lies between minPartsAmount and
        // maxPartsAmount inclusive.
        var r = Random.Range(config.minPartsAmount, config.maxPartsAmount+1);
        partToChangeLevel = r + 1;

        configFields = config.fields.ToList();

        var randomNumber = Random.Range(0, configFields.Count);
        var id = configFields[randomNumber].id;
        configFields.RemoveAt(randomNumber);

        levelSprites = NewEndlessCustomizeManager.instance.GetSpritesField(id);
        botFieldPart.GetComponent<SpriteRenderer>().sprite = levelSprites.botSprite;

        foreach (var v in fieldParts)
        {
            // The initial parts are counted as placed parts too. Odd counts get defaultSprite and
            // even counts get defaultSprite2, and this alternation carries on as parts are moved.
            spawnedPartsAmount++;

            if(spawnedPartsAmount % 2 == 1)
            {
                v.GetComponent<SpriteRenderer>().sprite = levelSprites.defaultSprite;
            }
            else
            {
                v.GetComponent<SpriteRenderer>().sprite = levelSprites.defaultSprite2;
            }
        }
        
    }

    void FixedUpdate()
    {
        // Once the ball is at or below the bottom border, the camera stops following it.
        if (GameManagers.instance.ball.transform.position.y <= cameraBotBorder) return;

        // Inside FixedUpdate, deltaTime is the fixed step. With a step of 0.02, the camera closes
        // 10% of its vertical gap to the ball on each step, and z stays at -10.
        transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, GameManagers.instance.ball.transform.position.y, Time.deltaTime * 5f), -10);

        if (transform.position.y > cameraPositionToMovePart)
        {
            fieldCenter.SetActive(false);

            cameraPositionToMovePart += partSize;

            positionToMovePart += partSize;
            
            spawnedPartsAmount++;

            cameraBotBorder += partSize;

            gatePlayer.position += new Vector3(0, partSize);
            botFieldPart.position += new Vector3(0, partSize);

            fieldParts[fieldPartNumberToMove].position = new Vector3(0, positionToMovePart);
            fieldPartsCopy[fieldPartNumberToMove].position = new Vector3(0, positionToMovePart);

            // смена уровня
            if (spawnedPartsAmount >= partToChangeLevel)
            {
                level++;

                var oldFieldId = levelSprites.id;

                // подсчет кол-ва пройденных полов в конфиге
                levelNumber++;
                var reloadFields = false;

                // The config advances only while a next one exists. In the last config,
                // levelNumber keeps growing and the config stays the same.
                if (levelNumber >= config.levelsAmount && configNumber + 1 < configs.Count)
                {
                    levelNumber = 0;
                    configNumber++;
                    config = configs[configNumber];
                    configFields = config.fields.ToList();

                    reloadFields = true;
                }

                var r = Random.Range(config.minPartsAmount, config.maxPartsAmount + 1);
                // partToChangeLevel accumulates and is compared with spawnedPartsAmount, so the
                // next level change comes r + 1 parts after the current target.
                partToChangeLevel += r + 1;


                //файлы закончились, новый файл, добавление текущего фона
                var randomNumber = -1;
                
                // A fresh list is built when the current one is used up or a new config was just
                // taken. The fresh list can still contain the field that was just left.
                if(configFields.Count == 0 || reloadFields)
                {
                    reloadFields = false;

                    configFields = config.fields.ToList();
                    var indexof = configFields.FindIndex(f => f.id == oldFieldId);

                    if (indexof != -1)
                    {
                        // This draws among every index except the old one: the range gives 0 to
                        // Count-2, and a hit on the old index is replaced by the last index. With
                        // 4 fields and the old field at index 1, a draw of 1 becomes 3, so 0, 2 or
                        // 3 can result.
                        randomNumber = Random.Range(0, configFields.Count - 1);

                        if (randomNumber == indexof)
                        {
                            randomNumber = configFields.Count - 1;
                        }
                    }
                    else
                    {
                        randomNumber = Random.Range(0, configFields.Count);
                    }
                }
                else
                {
                    randomNumber = Random.Range(0, configFields.Count);
                }


                var id = configFields[randomNumber].id;
                configFields.RemoveAt(randomNumber);

                levelSprites = NewEndlessCustomizeManager.instance.GetSpritesField(id);

                // The two transition sprites go on the moved part and on its copy. That part is
                // remembered so the bottom part can later switch to the new field's sprite.
                var transitionSprites = NewEndlessCustomizeManager.instance.GetTransitionSprites(oldFieldId, id);

                fieldParts[fieldPartNumberToMove].GetComponent<SpriteRenderer>().sprite = transitionSprites[1];
                fieldPartsCopy[fieldPartNumberToMove].GetComponent<SpriteRenderer>().sprite = transitionSprites[0];

                lastTransitionTransform = fieldParts[fieldPartNumberToMove];
            }
            else
            {
                if(spawnedPartsAmount % 2 == 1)
                {
                    fieldParts[fieldPartNumberToMove].GetComponent<SpriteRenderer>().sprite = levelSprites.defaultSprite;
                }
                else
                {
                    fieldParts[fieldPartNumberToMove].GetComponent<SpriteRenderer>().sprite = levelSprites.defaultSprite2;
                }

                
                // When the ring comes back around to the part that carried the last transition,
                // the bottom part takes the current level's botSprite.
                if(fieldParts[fieldPartNumberToMove] == lastTransitionTransform)
                {
                    botFieldPart.GetComponent<SpriteRenderer>().sprite = levelSprites.botSprite;
                }
            }


            fieldPartNumberToMove++;

            if (fieldPartNumberToMove >= fieldParts.Count)
            {
                fieldPartNumberToMove = 0;
            }
        }
    }
}
